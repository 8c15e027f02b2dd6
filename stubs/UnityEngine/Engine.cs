// A stand-in for the Unity engine's frame loop, physics, time and input, which can't be had here:
// see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The host's part: runs frames, sends the messages and draws the scene view.
public static class Engine
{
    internal static readonly List<GameObject> doomed = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        // Physics steps once per frame with the frame's deltaTime, unlike Unity, which steps on
        // its own fixed timestep.
        Physics(deltaTime);
        foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        MonoBehaviour[] live = Behaviours().Where(b => b.started).ToArray();
        foreach (MonoBehaviour b in live)
            Send(b, "Update");
        foreach (MonoBehaviour b in live)
            Send(b, "LateUpdate");
        foreach (GameObject g in doomed.ToArray())
            Remove(g);
        doomed.Clear();
        Input.mouseWasHeld = Input.mouseHeld;
    }

    // The scene view: clears what Gizmos recorded, then sends OnDrawGizmos.
    public static void DrawGizmos()
    {
        Gizmos.lines.Clear();
        Gizmos.rays.Clear();
        Gizmos.spheres.Clear();
        foreach (MonoBehaviour b in Behaviours())
            Send(b, "OnDrawGizmos");
    }

    /// <summary>
    /// Loads at once, replacing every object, where Unity's SceneManager.LoadScene takes effect at
    /// the next frame.
    /// </summary>
    internal static void Load(Action build)
    {
        foreach (GameObject g in GameObject.all.ToArray())
            Remove(g);
        doomed.Clear();
        touching.Clear();
        build();
        foreach (GameObject g in GameObject.all.ToArray())
            SendAll(g, "OnEnable");
    }

    static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToArray();

    static void Send(MonoBehaviour b, string message, params object[] args)
    {
        if (!b || !b.isActiveAndEnabled)
            return;
        b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    internal static void SendAll(GameObject g, string message, params object[] args)
    {
        foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            Send(b, message, args);
    }

    static void Remove(GameObject g)
    {
        if (g.destroyed)
            return;
        SendAll(g, "OnDisable");
        foreach (Transform child in g.transform.children.ToArray())
            Remove(child.gameObject);
        g.destroyed = true;
        foreach (Component c in g.components)
            c.destroyed = true;
        GameObject.all.Remove(g);
    }

    // Rigidbodies move by their velocity; spheres that begin to overlap send OnTriggerEnter when
    // either is a trigger, else OnCollisionEnter, to both objects.
    static void Physics(float dt)
    {
        foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
        {
            rb.velocity = (rb.velocity + rb.force * dt) * Mathf.Clamp01(1 - rb.drag * dt);
            rb.force = new Vector3();
            rb.transform.position += rb.velocity * dt;
        }
        SphereCollider[] all = Object.FindObjectsOfType<SphereCollider>();
        HashSet<(Collider, Collider)> now = new();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++)
            {
                SphereCollider a = all[i], b = all[j];
                Vector3 pa = a.transform.position, pb = b.transform.position;
                // Any overlapping pair gets messages, with or without a Rigidbody, and nothing
                // pushes them apart, unlike Unity, which needs a Rigidbody on one of them and
                // resolves contacts.
                if ((pb - pa).magnitude >= a.radius + b.radius)
                    continue;
                now.Add((a, b));
                if (touching.Contains((a, b)))
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter", b);
                    SendAll(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Vector3 point = Vector3.Lerp(pa, pb, a.radius / (a.radius + b.radius));
                    SendAll(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject, point));
                    SendAll(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject, point));
                }
            }
        touching = now;
    }
}

public static class Time
{
    public static float deltaTime, time;
}

public enum KeyCode { A, D, S, W }

// What the keyboard and mouse hold; the host sets it before each frame.
public static class Input
{
    public static readonly HashSet<KeyCode> held = new();
    public static Vector3 mousePosition;
    public static bool mouseHeld;
    internal static bool mouseWasHeld;

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
    public static bool GetMouseButtonUp(int button) => button == 0 && mouseWasHeld && !mouseHeld;
}

public static class Application
{
    public static bool quitRequested;

    /// <summary>
    /// Only sets the flag for the host loop, where Unity closes the player.
    /// </summary>
    public static void Quit() { quitRequested = true; }
}

public enum ForceMode { Force, VelocityChange }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float drag;
    internal Vector3 force;

    // A force acts over the next physics step (mass 1); a velocity change at once.
    public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
    {
        if (mode == ForceMode.VelocityChange)
            velocity += f;
        else
            force += f;
    }
}

public class Collider : Component
{
    public bool isTrigger;
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

public struct ContactPoint
{
    public Vector3 point;
}

public class Collision
{
    readonly Vector3 point;

    internal Collision(GameObject other, Vector3 point)
    {
        gameObject = other;
        this.point = point;
    }

    public GameObject gameObject { get; }

    // One contact, on the line between the centres.
    public int GetContacts(ContactPoint[] contacts)
    {
        contacts[0].point = point;
        return 1;
    }
}
