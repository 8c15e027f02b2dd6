// The host's part: loads GameScene, then plays an input script from standard input, a command a
// line, and prints the state after each. See README.md for the commands.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
SceneManager.scenes["GameScene"] = GameScene.Build;
SceneManager.LoadScene("GameScene");
Input.mousePosition = new Vector3(400, 300, 0);
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    int? frames = null;
    bool command = false;
    Input.held.Clear();
    Input.mouseHeld = false;
    GameManager manager = Object.FindObjectOfType<GameManager>();
    for (int i = 0; i < words.Length; i++)
        switch (words[i])
        {
            case "W": case "A": case "S": case "D":
                Input.held.Add(Enum.Parse<KeyCode>(words[i]));
                break;
            case "fire":
                Input.mouseHeld = true;
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0);
                break;
            case "restart" or "quit":
                command = true;
                // The end screen's buttons can be pressed only while it shows.
                if (manager.endScreenUI.isActiveAndEnabled)
                    if (words[i] == "restart") manager.RunScene(); else manager.QuitGame();
                break;
            case "gizmos":
                command = true;
                Engine.DrawGizmos();
                Console.WriteLine($"gizmos: lines={Gizmos.lines.Count} rays={Gizmos.rays.Count} spheres={Gizmos.spheres.Count}");
                break;
            default:
                frames = int.Parse(words[i]);
                break;
        }
    for (int f = 0; f < (frames ?? (command ? 0 : 1)); f++)
        Engine.Frame(1 / 60f);
    Console.WriteLine(State());
}

static string State()
{
    GameManager manager = Object.FindObjectOfType<GameManager>();
    PlayerController ship = Object.FindObjectOfType<PlayerController>();
    Planet planet = Object.FindObjectOfType<Planet>();
    Vector3 s = ship ? ship.transform.position : new Vector3(), cam = Camera.main.transform.position;
    Canvas title = manager.startScreenUI;
    return $"t={Time.time:F2} lives={manager.lives} planet={(planet ? planet.GetComponent<Health>().hitPoints : "destroyed")} "
        + (ship ? $"ship=({s.x:F2},{s.z:F2}) heading={ship.transform.rotation.eulerAngles.y:F0}" : "ship=none heading=none")
        + $" asteroids={Count<AsteroidController>()} enemies={Count<EnemyController>()} bullets={Count<Bullet>()}"
        + $" explosions={Count<SpriteController>()} camera=({cam.x:F2},{cam.z:F2})"
        + $" title={title.GetComponent<CanvasGroup>().alpha:F2} {(title.isActiveAndEnabled ? "shown" : "hidden")}"
        + $" end={(manager.endScreenUI.isActiveAndEnabled ? "on" : "off")}";
}

static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
