/*
 * Fires a bullet from shootPoint while the left mouse button is held, at most once per shootRate
 * seconds.
 */
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public GameObject bullet;
    public Transform shootPoint;
    public float shootRate = 0.25f;
    public bool rapidFire = true;

    float timer = 0;

    void Update()
    {
        timer += Time.deltaTime;

        if (Input.GetMouseButton(0) && timer >= shootRate)
        {
            Shoot();
            timer = 0;
        }

        // With rapidFire, releasing the button refills the timer, so the next click shoots at once
        // instead of waiting out the delay.
        if (rapidFire && Input.GetMouseButtonUp(0))
            timer = shootRate;
    }

    void Shoot()
    {
        Instantiate(bullet, shootPoint.position, shootPoint.rotation);
    }

    void OnDrawGizmos()
    {
        if (shootPoint)
            Gizmos.DrawWireSphere(shootPoint.position, 0.1f);
    }
}
