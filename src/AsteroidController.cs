/*
 * Drives a physics asteroid that spins randomly on enable and is launched by SetVelocity. Hitting
 * another asteroid bounces it away from the contact point and may cost a hit point, while hitting
 * a Planet zeroes its Health. When Health raises OnDeath, each non-null spawnOnDeath prefab is
 * cloned nearby and launched outward at 90% of the stored speed.
 */
using UnityEngine;

public class AsteroidController : MonoBehaviour
{
    public bool hitOtherAsteriods = true;
    public AsteroidController[] spawnOnDeath;

    Rigidbody rb;
    ContactPoint[] contactPoints;
    Health health;
    float speed;

    void OnEnable()
    {
        rb = GetComponent<Rigidbody>();
        health = GetComponent<Health>();
        contactPoints = new ContactPoint[1];
        health.OnDeath += OnDeath;
        rb.angularVelocity = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), Random.Range(-2f, 2f));
    }

    void OnDisable()
    {
        health.OnDeath -= OnDeath;
    }

    void Update()
    {

    }

    public void SetVelocity(float speed, Vector3 direction)
    {
        this.speed = speed;
        // VelocityChange adds to the current velocity instead of replacing it, so a bounce stacks
        // on the old motion; speed is stored for the fragments in OnDeath.
        rb.AddForce(direction * speed, ForceMode.VelocityChange);
    }

    public void Damage(int amount)
    {
        health.hitPoints -= amount;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<AsteroidController>())
        {
            if (other.GetContacts(contactPoints) > 0)
            {
                Vector3 point = contactPoints[0].point;
                // Points from the contact toward this asteroid's centre, so the push sends it away
                // from the body it hit.
                Vector3 p = (transform.position - point).normalized;
                SetVelocity(speed, p);

                if (hitOtherAsteriods)
                    health.hitPoints--;
            }
        }
        else if (other.gameObject.GetComponent<Planet>())
        {
            health.hitPoints = 0;
        }
    }

    void OnDeath()
    {
        for (int i = 0; i < spawnOnDeath.Length; i++)
        {
            if (spawnOnDeath[i] != null)
            {
                Vector2 c = Random.insideUnitCircle;
                Vector3 p = new Vector3(c.x, 0, c.y);
                AsteroidController asteroid = Instantiate(spawnOnDeath[i], transform.position + p, Quaternion.identity);
                asteroid.SetVelocity(speed*0.9f, p.normalized);
                // Fragments lose no hit points from asteroid collisions, including bumps with
                // siblings spawned right beside them.
                asteroid.hitOtherAsteriods = false;
            }
        }
    }

    void OnDrawGizmos()
    {
        if (rb)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawRay(transform.position, rb.velocity.normalized * 5f);
        }
    }
}
