// Stand-in for the Unity engine, not Unity's code: a plain physics step with no gravity, sphere and
// axis-aligned box colliders, collision messages, overlaps and raycasts against boxes. Spheres with
// bodies bounce off each other and are kept out of boxes without one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode
{
    Force,
    Acceleration
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float drag;
    internal Vector3 force;

    // Every body has a mass of 1, so both modes push alike.
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        this.force += force;
    }
}

public class Collider : Component
{
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

// Axis-aligned: the object's rotation is not applied.
public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = new Vector3(1, 1, 1);

    internal Vector3 ClosestPoint(Vector3 point)
    {
        Vector3 middle = transform.position + center;
        return new Vector3(
            Mathf.Clamp(point.x, middle.x - size.x / 2, middle.x + size.x / 2),
            Mathf.Clamp(point.y, middle.y - size.y / 2, middle.y + size.y / 2),
            Mathf.Clamp(point.z, middle.z - size.z / 2, middle.z + size.z / 2));
    }
}

public class Collision
{
    public GameObject gameObject;
    public Vector3 relativeVelocity;
}

public struct RaycastHit
{
    public float distance;
    public Vector3 normal;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics
{
    // The pairs that overlapped in the last step, so that only a new contact sends a message.
    private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

    public static Collider[] OverlapSphere(Vector3 position, float radius)
    {
        return Colliders().Where(collider => Gap(collider, position) <= radius).ToArray();
    }

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        bool found = false;
        direction.Normalize();
        foreach (BoxCollider box in Colliders().OfType<BoxCollider>().Where(box => (layerMask & (1 << box.gameObject.layer)) != 0))
        {
            // Slabs: the ray is inside the box between its latest entry and its earliest exit.
            Vector3 middle = box.transform.position + box.center;
            float entry = 0;
            float exit = maxDistance;
            int entryAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = (middle[axis] - box.size[axis] / 2 - origin[axis]) / direction[axis];
                float high = (middle[axis] + box.size[axis] / 2 - origin[axis]) / direction[axis];
                if (float.IsNaN(low) || float.IsNaN(high))
                {
                    // Along the face of a slab that the ray runs parallel to.
                    continue;
                }
                if (System.MathF.Min(low, high) > entry)
                {
                    entry = System.MathF.Min(low, high);
                    entryAxis = axis;
                }
                exit = System.MathF.Min(exit, System.MathF.Max(low, high));
            }
            // A ray that starts inside a box does not hit it.
            if (entryAxis < 0 || entry > exit || (found && entry >= hitInfo.distance))
            {
                continue;
            }
            found = true;
            hitInfo.distance = entry;
            float facing = -System.MathF.Sign(direction[entryAxis]);
            hitInfo.normal = new Vector3(entryAxis == 0 ? facing : 0, entryAxis == 1 ? facing : 0, entryAxis == 2 ? facing : 0);
        }
        return found;
    }

    // One fixed step: forces, then drag, then position; then contacts.
    internal static void Step(float deltaTime)
    {
        foreach (Rigidbody body in Engine.ActiveObjects().SelectMany(gameObject => gameObject.components.OfType<Rigidbody>()))
        {
            body.velocity += body.force * deltaTime;
            body.force = Vector3.zero;
            body.velocity /= 1 + body.drag * deltaTime;
            body.transform.position += body.velocity * deltaTime;
        }

        Collider[] colliders = Colliders().ToArray();
        Rigidbody[] bodies = colliders.Select(collider => collider.GetComponent<Rigidbody>()).ToArray();
        HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Length; i++)
        {
            for (int j = i + 1; j < colliders.Length; j++)
            {
                Collider a = colliders[i];
                Collider b = colliders[j];
                Rigidbody aBody = bodies[i];
                Rigidbody bBody = bodies[j];
                if ((aBody is null && bBody is null) || !Touch(a, b))
                {
                    continue;
                }
                touching.Add((a, b));
                Vector3 aVelocity = aBody?.velocity ?? Vector3.zero;
                Vector3 bVelocity = bBody?.velocity ?? Vector3.zero;
                if (a is SphereCollider aSphere && b is SphereCollider bSphere && aBody is not null && bBody is not null)
                {
                    Separate(aSphere, bSphere, aBody, bBody);
                }
                else if (a is BoxCollider aBox && aBody is null)
                {
                    Block((SphereCollider)b, bBody, aBox);
                }
                else if (b is BoxCollider bBox && bBody is null)
                {
                    Block((SphereCollider)a, aBody, bBox);
                }
                if (!contacts.Contains((a, b)))
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, relativeVelocity = aVelocity - bVelocity });
                    Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, relativeVelocity = bVelocity - aVelocity });
                }
            }
        }
        contacts = touching;
    }

    internal static void Reset()
    {
        contacts.Clear();
    }

    // Pushes two bodies apart and swaps their velocities along the line between their centres.
    private static void Separate(SphereCollider a, SphereCollider b, Rigidbody aBody, Rigidbody bBody)
    {
        Vector3 between = b.transform.position - a.transform.position;
        Vector3 normal = between.magnitude > 0 ? between.normalized : Vector3.forward;
        float overlap = a.radius + b.radius - between.magnitude;
        a.transform.position -= normal * (overlap / 2);
        b.transform.position += normal * (overlap / 2);
        float closing = Vector3.Dot(aBody.velocity - bBody.velocity, normal);
        if (closing > 0)
        {
            aBody.velocity -= normal * closing;
            bBody.velocity += normal * closing;
        }
    }

    // Keeps a body out of a box that has none, as the ground holds the cows up, and stops its
    // motion into the box.
    private static void Block(SphereCollider sphere, Rigidbody body, BoxCollider box)
    {
        Vector3 surface = box.ClosestPoint(sphere.transform.position);
        Vector3 outward = (sphere.transform.position - surface).normalized;
        sphere.transform.position = surface + outward * sphere.radius;
        body.velocity -= outward * System.MathF.Min(0, Vector3.Dot(body.velocity, outward));
    }

    private static IEnumerable<Collider> Colliders()
    {
        return Engine.ActiveObjects().SelectMany(gameObject => gameObject.components.OfType<Collider>());
    }

    private static bool Touch(Collider a, Collider b)
    {
        if (a is SphereCollider sphere)
        {
            return Gap(b, a.transform.position) < sphere.radius;
        }
        // Box against box never touches here: no box in the scene moves.
        return b is SphereCollider other && Gap(a, b.transform.position) < other.radius;
    }

    // How far a point lies outside a collider's surface.
    private static float Gap(Collider collider, Vector3 point)
    {
        return collider is BoxCollider box
            ? Vector3.Distance(box.ClosestPoint(point), point)
            : Vector3.Distance(collider.transform.position, point) - ((SphereCollider)collider).radius;
    }
}
