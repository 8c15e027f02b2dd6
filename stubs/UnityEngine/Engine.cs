// A stand-in for the Unity engine's frame loop, time and input, which can't be had here: see
// README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>The host's part: runs frames, sends the messages and draws the scene view.</summary>
public static class Engine
{
    internal static readonly List<GameObject> doomed = new();
    static HashSet<(Collider, Collider)> touching = new();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new();

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Debug.rays.Clear();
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

    /// <summary>The scene view: clears what Gizmos recorded, then sends OnDrawGizmos.</summary>
    public static void DrawGizmos()
    {
        Gizmos.lines.Clear();
        Gizmos.rays.Clear();
        Gizmos.spheres.Clear();
        foreach (MonoBehaviour b in Behaviours())
            Send(b, "OnDrawGizmos");
    }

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
        Type type = b.GetType();
        if (!methods.TryGetValue((type, message), out MethodInfo m))
            methods[(type, message)] = m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(b, args);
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
        g.transform.parent?.children.Remove(g.transform);
        g.destroyed = true;
        foreach (Component c in g.components)
            c.destroyed = true;
        GameObject.all.Remove(g);
    }

    /// <summary>
    /// Rigidbodies move by their velocity; colliders whose spheres begin to overlap send
    /// OnTriggerEnter when either is a trigger, else OnCollisionEnter, to both objects.
    /// </summary>
    static void Physics(float dt)
    {
        foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
        {
            rb.velocity = (rb.velocity + rb.force * dt) * Mathf.Clamp01(1 - rb.drag * dt);
            rb.force = new Vector3();
            rb.transform.position += rb.velocity * dt;
            rb.transform.rotation = Quaternion.Euler(rb.angularVelocity * (Mathf.Rad2Deg * dt)) * rb.transform.rotation;
        }
        SphereCollider[] all = Object.FindObjectsOfType<SphereCollider>();
        HashSet<(Collider, Collider)> now = new();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++)
            {
                SphereCollider a = all[i], b = all[j];
                Vector3 pa = a.transform.position, pb = b.transform.position;
                if ((pb - pa).magnitude >= a.radius + b.radius || !now.Add((a, b)) || touching.Contains((a, b)))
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

/// <summary>What the keyboard and mouse hold; the host sets it before each frame.</summary>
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

    public static void Quit() { quitRequested = true; }
}
