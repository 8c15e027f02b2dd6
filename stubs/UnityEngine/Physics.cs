// A stand-in for the Unity engine's physics components, which can't be had here: see README.md.
namespace UnityEngine;

public enum ForceMode { Force, VelocityChange }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float drag;
    internal Vector3 force;

    /// <summary>A force acts over the next physics step (mass 1); a velocity change at once.</summary>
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
    readonly ContactPoint contact;

    internal Collision(GameObject other, Vector3 point)
    {
        gameObject = other;
        contact.point = point;
    }

    public GameObject gameObject { get; }

    public int GetContacts(ContactPoint[] contacts)
    {
        if (contacts.Length == 0)
            return 0;
        contacts[0] = contact;
        return 1;
    }
}
