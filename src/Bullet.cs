/*
 * Moves a bullet along its facing each frame and destroys it after lifeTime seconds. A trigger hit
 * on a Planet ends it without damage, and a hit on anything with Health takes one hit point and
 * ends it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 5;
    public float lifeTime = 10;
    public float timer;

    void OnEnter()
    {
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > lifeTime)
            Kill();

        transform.localPosition += transform.forward * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Planet>())
        {
            Kill();
            return;
        }

        Health health;
        if (health = other.GetComponent<Health>())
        {
            health.hitPoints--;
            Kill();
        }
    }

    public void Kill()
    {
        Destroy(gameObject);
    }
}
