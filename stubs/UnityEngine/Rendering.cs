// A stand-in for the Unity engine's camera, UI, animation and debug drawing, which can't be had here:
// nothing is rendered; see README.md.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>An orthographic camera on an 800x600 screen.</summary>
public class Camera : Behaviour
{
    public float orthographicSize = 5;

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
    public float alpha = 1;
}

public struct Keyframe
{
    public float time, value;

    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

/// <summary>Straight lines between the keys, flat past the ends.</summary>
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

/// <summary>Plays one state of the given length, in seconds, from when it was made.</summary>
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

/// <summary>Records what is drawn in the scene view.</summary>
public static class Gizmos
{
    public static Color color = new Color(1, 1, 1);
    public static readonly List<(Vector3 from, Vector3 to)> lines = new();
    public static readonly List<(Vector3 from, Vector3 direction)> rays = new();
    public static readonly List<(Vector3 center, float radius)> spheres = new();

    public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to)); }
    public static void DrawRay(Vector3 from, Vector3 direction) { rays.Add((from, direction)); }
    public static void DrawWireSphere(Vector3 center, float radius) { spheres.Add((center, radius)); }
}

/// <summary>Records the rays drawn in the last frame.</summary>
public static class Debug
{
    public static readonly List<(Vector3 from, Vector3 direction)> rays = new();

    public static void DrawRay(Vector3 start, Vector3 direction) { rays.Add((start, direction)); }
}
