/*
 * Spins the object about its local Z axis at speed degrees per second, rebuilding the rotation
 * from its current Euler angles each frame.
 */
using UnityEngine;

public class PlanetSpin : MonoBehaviour
{
    public float speed = 1;

    void Update()
    {
        float x = transform.localRotation.eulerAngles.x;
        float y = transform.localRotation.eulerAngles.y;
        float z = transform.localRotation.eulerAngles.z + speed * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
    }
}
