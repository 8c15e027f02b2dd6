/*
 * Slides the camera toward its main target, or toward a point 80% of the way from the main target
 * to the secondary one when that is set. The camera keeps its own height throughout.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform mainTarget;
    public Transform secondaryTarget;
    public float speed;

    void LateUpdate()
    {
        if (mainTarget)
        {
            Vector3 pos;

            if (secondaryTarget)
            {
                pos = Vector3.Lerp(mainTarget.position, secondaryTarget.position, 0.8f);
                pos.y = transform.position.y;
                transform.position = Vector3.Lerp(transform.position, pos, speed * Time.deltaTime);
            }
            else
            {
                pos = mainTarget.position;
                pos.y = transform.position.y;
                transform.position = Vector3.Lerp(transform.position, pos, speed * Time.deltaTime);
            }
        }
    }
}
