/*
 * Runs one round of play. At start it points the camera at the home planet, draws the play
 * boundary with the LineRenderer and spawns the player ship. Each frame it fades the start screen
 * along an AnimationCurve, takes a life when the ship is destroyed and respawns it after about a
 * second. It shows the end screen once the planet is gone or lives run out. PlayerController reads
 * playRadius to push the ship back inside.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(LineRenderer))]
public class GameManager : MonoBehaviour
{
    public Planet homePlanet;
    public PlayerController playerShip;
    public Vector3 spawnPoint;

    public Canvas endScreenUI;
    public Canvas startScreenUI;
    public AnimationCurve startScreenAlpha;
    public float alphaTimer;

    public int lives = 3;
    public float playRadius;

    CameraController cam;
    LineRenderer line;
    GameObject spawnShip;
    float spawnTimer;
    bool shipDistroyed;
    bool gameEnd;

    void OnEnable()
    {
        endScreenUI.gameObject.SetActive(false);
    }

    void Start()
    {
        line = GetComponent<LineRenderer>();
        cam = Camera.main.GetComponent<CameraController>();
        cam.mainTarget = homePlanet.transform;

        CreatePointsOnLine(playRadius);
        SpawnShip();
    }

    void Update()
    {
        if (startScreenUI.isActiveAndEnabled)
        {
            alphaTimer += Time.deltaTime;
            CanvasGroup group = startScreenUI.GetComponent<CanvasGroup>();
            float alpha = startScreenAlpha.Evaluate(alphaTimer);
            group.alpha = alpha;
            // The start screen is hidden only when the curve returns a negative value, so the
            // curve must dip below zero for it to disappear.
            if(alpha < 0)
                group.gameObject.SetActive(false);
        }

        if (!gameEnd && homePlanet == null)
            gameEnd = true;

        // A destroyed ship reads as null here; shipDistroyed makes sure only one life is taken per
        // loss instead of one every frame until respawn.
        if (!gameEnd && spawnShip == null && !shipDistroyed)
        {
            shipDistroyed = true;
            lives--;
            if (lives <= 0)
                gameEnd = true;
        }

        // Once gameEnd is set the timer stops advancing, so no further ship is spawned.
        if (gameEnd)
            endScreenUI.gameObject.SetActive(true);
        else if (shipDistroyed)
            spawnTimer += Time.deltaTime;

        if (spawnTimer > 1)
        {
            SpawnShip();
            spawnTimer = 0;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RunScene()
    {
        SceneManager.LoadScene("GameScene");
    }

    void SpawnShip()
    {
        spawnShip = Instantiate(playerShip, spawnPoint, Quaternion.identity).gameObject;
        // The camera then frames a point between the planet and the ship.
        cam.secondaryTarget = spawnShip.transform;
        shipDistroyed = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, spawnPoint);
        Gizmos.DrawWireSphere(spawnPoint, 0.15f);
        DrawCircleGizmo(playRadius, transform.position);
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

    /// <summary>
    /// Starts at 20 degrees, like the gizmo circle; with 50 segments the 51st point lands at 380
    /// degrees, on top of the first, which closes the loop.
    /// </summary>
    void CreatePointsOnLine(float radius, int segments = 50)
    {
        line.positionCount = segments + 1;
        // Local-space points keep the ring centred on this object's transform.
        line.useWorldSpace = false;
        float x, y;
        float phi = 20;

        for (int i = 0; i < segments + 1; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * phi) * radius;
            y = Mathf.Cos(Mathf.Deg2Rad * phi) * radius;
            line.SetPosition(i, new Vector3(x, 0, y));
            phi += 360f / segments;
        }
    }
}
