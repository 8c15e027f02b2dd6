// A stand-in for the Unity engine's math types, which can't be had here: see README.md.
using M = System.MathF;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3();

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public Vector2 normalized
    {
        get
        {
            Vector3 n = new Vector3(x, y, 0).normalized;
            return new Vector2(n.x, n.y);
        }
    }
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

public struct Quaternion
{
    internal N.Quaternion q;

    Quaternion(N.Quaternion q) { this.q = q; }

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

    // Turns z degrees about z first, then x about x, then y about y.
    public static Quaternion Euler(Vector3 e) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.Deg2Rad, e.x * Mathf.Deg2Rad, e.z * Mathf.Deg2Rad));

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * new Vector3(0, 0, 1), u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
            return new Vector3(Wrap(M.Asin(System.Math.Clamp(-f.y, -1, 1))),
                Wrap(M.Atan2(f.x, f.z)), Wrap(M.Atan2(r.y, u.y)));
        }
    }

    static float Wrap(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;

    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        Vector3 z = forward.normalized, x = Vector3.Cross(up, z).normalized, y = Vector3.Cross(z, x);
        if (z.magnitude == 0)
            return identity;
        return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(
            x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));
    public static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Conjugate(a.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v)
    {
        N.Vector3 turned = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), a.q);
        return new Vector3(turned.X, turned.Y, turned.Z);
    }
}

public static class Mathf
{
    public const float Deg2Rad = M.PI / 180, Rad2Deg = 180 / M.PI;
    public static float Sin(float f) => M.Sin(f);
    public static float Cos(float f) => M.Cos(f);
    public static float Sqrt(float f) => M.Sqrt(f);
    public static float Clamp01(float f) => System.Math.Clamp(f, 0, 1);
}

public static class Random
{
    static System.Random rng = new System.Random();

    public static void InitState(int seed) { rng = new System.Random(seed); }
    /// <summary>
    /// Never returns max, since NextDouble stays below 1, whereas Unity's float Range can return
    /// max.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
    public static int Range(int min, int max) => rng.Next(min, max);

    public static Vector2 insideUnitCircle
    {
        get
        {
            float a = Range(0, 2 * M.PI), r = Mathf.Sqrt(Range(0f, 1f));
            return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
        }
    }
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane
{
    Vector3 normal, point;

    public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; point = inPoint; }

    // True when the ray meets the plane ahead of its origin; enter is how far along.
    public bool Raycast(Ray ray, out float enter)
    {
        enter = Vector3.Dot(point - ray.origin, normal) / Vector3.Dot(ray.direction, normal);
        return float.IsFinite(enter) && enter > 0;
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new Color(1, 0, 0);
}
