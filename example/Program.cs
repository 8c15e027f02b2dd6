// The host's part: plays GameScene from the input script on standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Invariant culture makes float.Parse of mouse coordinates and the F2 output use a dot as the
// decimal mark on any machine.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
SceneManager.scenes["GameScene"] = GameScene.Build;
SceneManager.LoadScene("GameScene");
// The cursor starts at the centre of the 800x600 screen and, unlike keys, keeps its position
// across lines.
Input.mousePosition = new Vector3(400, 300, 0);
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    int frames = 1;
    // Keys and the button are cleared per line, so they stay held only for that line's frames; for
    // example, "W fire 30" holds both for 30 frames.
    Input.held.Clear();
    Input.mouseHeld = false;
    GameManager manager = Object.FindObjectOfType<GameManager>();
    // Words are read left to right: a number sets the frame count, a key name holds that key, fire
    // holds the left button, and mouse takes the next two words as screen x and y, so it must be
    // followed by two numbers.
    for (int i = 0; i < words.Length; i++)
        if (int.TryParse(words[i], out int count))
            frames = count;
        else if (Enum.TryParse(words[i], out KeyCode key))
            Input.held.Add(key);
        else if (words[i] == "fire")
            Input.mouseHeld = true;
        else if (words[i] == "mouse")
            Input.mousePosition = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0);
        else if (words[i] == "gizmos")
        {
            // A gizmos line runs no frames unless a number follows it, since a later number sets
            // frames again.
            frames = 0;
            Engine.DrawGizmos();
            Console.WriteLine($"gizmos: lines={Gizmos.lines.Count} rays={Gizmos.rays.Count} spheres={Gizmos.spheres.Count}");
        }
        // The end screen's buttons, restart and quit, can be pressed only while it shows.
        else if (manager.endScreenUI.isActiveAndEnabled)
            if (words[i] == "quit") manager.QuitGame(); else if (words[i] == "restart") manager.RunScene();
    for (int f = 0; f < frames; f++)
        Engine.Frame(1 / 60f);
    Console.WriteLine(State());
}

// Reads the scene after the line's frames; the ship and planet may be gone, which ?. and Object's
// bool conversion turn into none or destroyed.
static string State()
{
    GameManager manager = Object.FindObjectOfType<GameManager>();
    Transform ship = Object.FindObjectOfType<PlayerController>()?.transform;
    Health planet = Object.FindObjectOfType<Planet>()?.GetComponent<Health>();
    Vector3 cam = Camera.main.transform.position;
    Canvas title = manager.startScreenUI;
    LineRenderer ring = manager.GetComponent<LineRenderer>();
    return $"t={Time.time:F2} lives={manager.lives} planet={(planet ? planet.hitPoints : "destroyed")} "
        + (ship ? $"ship=({ship.position.x:F2},{ship.position.z:F2}) heading={ship.rotation.eulerAngles.y:F0}" : "ship=none heading=none")
        + $" asteroids={Count<AsteroidController>()} enemies={Count<EnemyController>()} bullets={Count<Bullet>()}"
        + $" explosions={Count<SpriteController>()} camera=({cam.x:F2},{cam.z:F2})"
        + $" title={title.GetComponent<CanvasGroup>().alpha:F2} {(title.isActiveAndEnabled ? "shown" : "hidden")}"
        + $" end={(manager.endScreenUI.isActiveAndEnabled ? "on" : "off")} ring={ring.positionCount}@{(ring.positionCount > 0 ? ring.GetPosition(0).magnitude : 0):F2}";
}

// FindObjectsOfType skips inactive objects, so the prefab templates aren't counted.
static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
