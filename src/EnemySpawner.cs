/*
 * Every spawnRate seconds, picks a random prefab from spawner and places it on the spawnRadius
 * circle around the world origin. It then assigns the target by type: Chase enemies follow the
 * player ship, and SpiralMove enemies head for the Planet.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public EnemyController[] spawner;
    public float spawnRadius = 10f;
    public float spawnRate = 1f;

    float timer;

    void Start()
    {
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > spawnRate)
        {
            Vector2 c = Random.insideUnitCircle.normalized * spawnRadius;
            // The integer overload of Random.Range excludes its upper bound, so index stays within
            // 0 to Length-1.
            int index = Random.Range(0, spawner.Length);
            EnemyController enemy = Instantiate(spawner[index], new Vector3(c.x, 0, c.y), Quaternion.identity);

            switch (enemy.type)
            {
                case EnemyType.Chase:
                    // The target is looked up once, at spawn. If no ship exists at that moment,
                    // target stays null and a ship spawned later is never assigned.
                    enemy.target = FindObjectOfType<PlayerController>()?.transform;
                    break;
                case EnemyType.SpiralMove:
                    enemy.target = FindObjectOfType<Planet>()?.transform;
                    break;
                default:
                    break;
            }

            timer = 0;
        }
    }

    void OnDrawGizmos()
    {
        DrawCircleGizmo(spawnRadius, transform.position);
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
