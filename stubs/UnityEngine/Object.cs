// Stand-in for the Unity engine, not Unity's code: objects, game objects and components, with only
// what src/ and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object equals null, as the singletons and the bale pruning expect.
    public static bool operator ==(Object a, Object b)
    {
        bool aIsNull = a is null || a.destroyed;
        bool bIsNull = b is null || b.destroyed;
        return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return Engine.Instantiate(original, parent, Vector3.zero, Quaternion.identity);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return Engine.Instantiate(original, null, position, rotation);
    }

    // Takes effect at the end of the frame.
    public static void Destroy(Object target)
    {
        Engine.destroyQueue.Add(target as GameObject ?? ((Component)target).gameObject);
    }

    // There is only one scene, so there is nothing to keep.
    public static void DontDestroyOnLoad(Object target)
    {
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal bool active = true;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform();
        Attach(transform);
        Engine.objects.Add(this);
    }

    public Transform transform { get; }

    public GameObject gameObject => this;

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        active = value;
        Engine.WakeTree(this);
    }

    public bool CompareTag(string tag)
    {
        return this.tag == tag;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = Attach(new T());
        Engine.Wake(this);
        return component;
    }

    internal T Attach<T>(T component) where T : Component
    {
        component.owner = this;
        components.Add(component);
        return component;
    }

    // Active objects only, as in Unity.
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return Engine.objects.Where(gameObject => gameObject.activeInHierarchy && gameObject.tag == tag).ToArray();
    }
}

public class Component : Object
{
    internal GameObject owner;

    public GameObject gameObject => owner;

    public Transform transform => owner.transform;

    public bool CompareTag(string tag)
    {
        return owner.tag == tag;
    }

    public T GetComponent<T>()
    {
        return owner.GetComponent<T>();
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;

    // Runs at once up to the first yield.
    public void StartCoroutine(IEnumerator routine)
    {
        Engine.StartCoroutine(this, routine);
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}
