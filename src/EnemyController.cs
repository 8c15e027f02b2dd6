/*
 * Steers an enemy each frame by its EnemyType. Chase heads straight at the target, and SpiralMove
 * adds a sideways component so it circles in while closing. Hitting a Planet zeroes its Health.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public EnemyType type;
    public float forwardSpeed = 0.75f;
    public float sideSpeed = 4f;
    public Transform target;

    Health health;

    void OnEnable()
    {
        health = GetComponent<Health>();
    }

    void Update()
    {
        switch (type)
        {
            case EnemyType.Chase:
                Chase();
                break;
            case EnemyType.SpiralMove:
                SpiralMove();
                break;
        }
    }

    void Chase()
    {
        if (target)
        {
            Vector3 dir = (target.position - transform.position).normalized;
            transform.position += dir * forwardSpeed * Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
        }
    }

    void SpiralMove()
    {
        if (target)
        {
            Vector3 toTarget = (target.position - transform.position).normalized;
            // Crossing the direction with up gives a horizontal perpendicular. With forwardSpeed
            // 0.75 and sideSpeed 4 the motion is mostly tangential, so the enemy orbits inward
            // slowly.
            Vector3 cross = Vector3.Cross(toTarget, Vector3.up).normalized;

            Vector3 finalDir = (toTarget * forwardSpeed + cross * sideSpeed);

            transform.position += finalDir * Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(finalDir.normalized, Vector3.up);
        }
        else
            transform.position += transform.forward * Time.deltaTime;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<Planet>())
        {
            health.hitPoints = 0;
        }
    }
}

public enum EnemyType
{
    Chase, SpiralMove
}
