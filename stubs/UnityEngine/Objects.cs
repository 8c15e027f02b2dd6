// A stand-in for the Unity engine's objects, components and prefab copies, which can't be had here:
// see README.md.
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

    /// <summary>
    /// Copies the original's whole hierarchy: a new component of each type with its public fields,
    /// references into the hierarchy pointed at the copies. The copy is active and gets OnEnable at once.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        Dictionary<Object, Object> map = new();
        GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, map);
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

    /// <summary>Destroys the object, with its children, at the end of the frame.</summary>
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

    public void SetActive(bool value) { active = value; }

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

    public void SetParent(Transform p)
    {
        parent = p;
        p.children.Add(this);
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public readonly Type type;

    public RequireComponent(Type type) { this.type = type; }
}
