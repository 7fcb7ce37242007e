// Stand-in for the Unity engine, not Unity's code: the transform, with its pose held locally under a
// parent so that children follow it.
using System.Collections.Generic;

namespace UnityEngine;

public enum Space
{
    World,
    Self
}

public class Transform : Component
{
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    internal Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 position
    {
        // World position and rotation here ignore scale, unlike Unity, where a parent's scale also
        // multiplies the local position.
        get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
        set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
    }

    public Quaternion rotation
    {
        get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = (parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value).Normalised();
    }

    // Setting the parent keeps the world pose.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(value);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public int childCount => children.Count;

    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 up => rotation * Vector3.up;

    public Transform GetChild(int index)
    {
        return children[index];
    }

    public void Rotate(Vector3 eulers)
    {
        Rotate(eulers.x, eulers.y, eulers.z, Space.Self);
    }

    public void Rotate(float x, float y, float z, Space relativeTo)
    {
        Quaternion turn = Quaternion.Euler(x, y, z);
        rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
    }

    public void LookAt(Transform target)
    {
        rotation = Quaternion.LookRotation(target.position - position);
    }

    // Changes the parent and keeps the local pose.
    internal void Attach(Transform newParent)
    {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
    }
}
