/*
 * Moves the player ship with WASD forces, turns it toward the mouse's point on the ground plane,
 * and destroys it on entering any trigger. Beyond the GameManager's playRadius from the world
 * origin, a force pushes it back toward the centre.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 1f;
    public float rotationSpeed = 1f;
    public Rigidbody rb;

    Plane mousePlane;

    void OnEnable()
    {
        mousePlane = new Plane(Vector3.down, new Vector3(0, 0, 0));
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {

    }

    void Update()
    {
        Move();
        Rotate();
    }

    void Move()
    {
        Vector3 dir = new Vector3();

        // Later keys win on each axis, so holding W and S together moves the ship backward.
        if (Input.GetKey(KeyCode.W))
            dir.z = speed;
        if (Input.GetKey(KeyCode.S))
            dir.z = -speed;
        if (Input.GetKey(KeyCode.D))
            dir.x = speed;
        if (Input.GetKey(KeyCode.A))
            dir.x = -speed;

        rb.AddForce(dir);

        GameManager gameManager = FindObjectOfType<GameManager>();
        if (transform.position.magnitude > gameManager.playRadius)
        {
            Vector3 n = -transform.position.normalized;
            Debug.DrawRay(transform.position, n);
            rb.AddForce(n * 80, ForceMode.Force);
        }
    }

    void Rotate()
    {
        // The plane through the origin with a downward normal is the XZ ground plane, and the
        // ray's hit point on it is the aim target.
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        float mDist;
        if (mousePlane.Raycast(r, out mDist))
        {
            Quaternion lookDir = Quaternion.LookRotation(r.GetPoint(mDist) - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookDir, rotationSpeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        Destroy(gameObject);
    }
}
