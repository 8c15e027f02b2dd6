/*
 * Whenever the timer passes spawnRate seconds, instantiates an asteroid on the spawnRadius circle
 * around the world origin and aims it near the target. Nothing spawns while no target is set. The
 * gizmos draw the spawn ring and both target rings.
 */
using UnityEngine;

public class AsteroidSpawner : MonoBehaviour
{
    public AsteroidController spawner;
    public float spawnRate = 1f;
    public float speed = 1f;
    public float spawnRadius = 10f;
    public float targetRadiusMax = 1f;
    public float targetRadiusMin = 0.2f;
    public Transform target;

    Camera cam;
    float timer;

    void Start()
    {
        cam = Camera.main;
        timer = 0;
    }

    void Update()
    {
        if (!target)
            return;

        timer += Time.deltaTime;
        if (timer > spawnRate)
        {
            // Normalizing the random point inside the circle puts the spawn on the circle's edge,
            // in the XZ plane, around the world origin.
            Vector2 c = Random.insideUnitCircle.normalized * spawnRadius;
            AsteroidController asteroid = Instantiate(spawner, new Vector3(c.x, 0, c.y), Quaternion.identity);
            Vector2 c1 = Random.insideUnitCircle * Random.Range(targetRadiusMin, targetRadiusMax);

            // Subtracting this offset from the aim vector is the same as aiming at the target
            // minus the offset, so asteroids are scattered around the target instead of all
            // hitting its centre.
            Vector3 t = asteroid.transform.position + new Vector3(c1.x, 0, c1.y);
            asteroid.SetVelocity(speed, (target.position - t).normalized);
            timer = 0;
        }
    }

    void OnDrawGizmos()
    {
        if (!target)
            return;

        DrawCircleGizmo(spawnRadius, new Vector3(0, 0, 0));

        Gizmos.color = new Color(1, 1, 1, 0.1f);
        DrawCircleGizmo(targetRadiusMax, target.position, 20);
        DrawCircleGizmo(targetRadiusMin, target.position, 20);
    }

    void DrawCircleGizmo(float radius, Vector3 center, int segments = 50)
    {
        float x, y;
        float phi = 20;

        Vector3 pos = new Vector3();
        for (int i = 0; i < segments + 1; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * phi) * radius;
            y = Mathf.Cos(Mathf.Deg2Rad * phi) * radius;
            Vector3 newPos = new Vector3(x, 0, y) + center;
            if (i == 0)
                pos = newPos;

            Gizmos.DrawLine(pos, newPos);
            pos = newPos;
            phi += 360f / segments;
        }
    }
}
