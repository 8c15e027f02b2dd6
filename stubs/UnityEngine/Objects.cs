// A stand-in for the Unity engine's objects, components and prefab copies, camera, UI, animation and
// gizmos, which can't be had here: nothing is rendered; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    // As in Unity, a destroyed object compares equal to null and converts to false.
    static Object Live(Object o) => o is null || o.destroyed ? null : o;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Live(o) != null;

    // Copies the whole hierarchy with the components' public fields, references into it pointed at
    // the copies; the copy is active and gets OnEnable at once.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        Dictionary<Object, Object> map = new();
        GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, map);
        // Only public fields are copied, where Unity also copies private fields marked
        // SerializeField.
        foreach (var (from, to) in map)
            if (from is Component)
                foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = f.GetValue(from);
                    if (!(value is Delegate))
                        f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        // The copy is activated even when the original is inactive, unlike Unity, whose copy keeps
        // the original's active state.
        copy.SetActive(true);
        foreach (GameObject g in map.Values.OfType<GameObject>())
            Engine.SendAll(g, "OnEnable");
        return (T)map[original];
    }

    static GameObject Copy(GameObject from, Dictionary<Object, Object> map)
    {
        var to = new GameObject { active = from.active };
        map[from] = to;
        map[from.transform] = to.transform;
        foreach (Component c in from.components.Skip(1))
            map[c] = to.Add(c.GetType());
        foreach (Transform child in from.transform.children)
            Copy(child.gameObject, map).transform.SetParent(to.transform);
        return to;
    }

    // Destroys the object, with its children, at the end of the frame.
    public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool active = true;

    public GameObject()
    {
        all.Add(this);
        Add(typeof(Transform));
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Sends no OnEnable or OnDisable, unlike Unity's SetActive.
    /// </summary>
    public void SetActive(bool value) { active = value; }

    /// <summary>
    /// No Awake is ever sent, and OnEnable only at scene load or Instantiate, where Unity sends
    /// both when a component is added to an active object.
    /// </summary>
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(r.type.IsInstanceOfType))
                AddComponent(r.type);
        return Add(type);
    }

    internal Component Add(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    internal Transform parent;
    internal readonly List<Transform> children = new();

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    /// <summary>
    /// Keeps localPosition, so the world position changes, unlike Unity's SetParent, which by
    /// default keeps the world position.
    /// </summary>
    public void SetParent(Transform p)
    {
        parent = p;
        p.children.Add(this);
    }
}

public sealed class RequireComponent : Attribute
{
    public readonly Type type;

    public RequireComponent(Type type) { this.type = type; }
}

// An orthographic camera on an 800x600 screen.
public class Camera : Behaviour
{
    public float orthographicSize = 5;

    /// <summary>
    /// The first active camera, where Unity's Camera.main is the first enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();

    public Ray ScreenPointToRay(Vector3 pixel)
    {
        float unitsPerPixel = 2 * orthographicSize / 600;
        Quaternion r = transform.rotation;
        Vector3 offset = new Vector3((pixel.x - 400) * unitsPerPixel, (pixel.y - 300) * unitsPerPixel, 0);
        return new Ray(transform.position + r * offset, r * new Vector3(0, 0, 1));
    }
}

public class Canvas : Behaviour { }

public class CanvasGroup : Component
{
    float a = 1;
    public float alpha { get => a; set => a = Mathf.Clamp01(value); }
}

public struct Keyframe
{
    public float time, value;

    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

// Straight lines between the keys, flat past the ends.
public class AnimationCurve
{
    readonly Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    public float Evaluate(float time)
    {
        if (time <= keys[0].time)
            return keys[0].value;
        for (int i = 1; i < keys.Length; i++)
            if (time <= keys[i].time)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
        return keys[keys.Length - 1].value;
    }
}

public class LineRenderer : Component
{
    Vector3[] points = new Vector3[0];
    public bool useWorldSpace = true;

    public int positionCount
    {
        get => points.Length;
        set => System.Array.Resize(ref points, value);
    }

    public void SetPosition(int index, Vector3 position) { points[index] = position; }
    public Vector3 GetPosition(int index) => points[index];
}

// Plays one state of the given length, in seconds, from when it was made.
public class Animator : Behaviour
{
    public float length = 1;
    readonly float born = Time.time;

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
        new AnimatorStateInfo { normalizedTime = (Time.time - born) / length };
}

public struct AnimatorStateInfo
{
    public float normalizedTime;
}

// Records what is drawn in the scene view.
public static class Gizmos
{
    public static Color color;
    public static readonly List<(Vector3, Vector3)> lines = new(), rays = new();
    public static readonly List<(Vector3, float)> spheres = new();

    public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to)); }
    public static void DrawRay(Vector3 from, Vector3 direction) { rays.Add((from, direction)); }
    public static void DrawWireSphere(Vector3 center, float radius) { spheres.Add((center, radius)); }
}

public static class Debug
{
    // Draws in the game view, which nothing shows here.
    public static void DrawRay(Vector3 start, Vector3 direction) { }
}
