// Stand-in for the Unity engine, not Unity's code: the host's side, which Unity keeps to itself
// (loading the built scene, running frames, resetting), and the clock, keys and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Only these six keys exist in this stub, while Unity's KeyCode names every key, so Program
/// rejects any other key name.
/// </summary>
public enum KeyCode
{
    W,
    A,
    S,
    D,
    Space,
    F
}

public static class Time
{
    /// <summary>
    /// Always 0.02 in this stub, in Update as well as in FixedUpdate; in Unity, deltaTime inside
    /// Update is the time measured since the last frame.
    /// </summary>
    public static float deltaTime => Engine.FrameTime;

    public static float time => (float)Engine.Clock;
}

public static class Input
{
    public static bool GetKey(KeyCode key)
    {
        return Engine.Keys.Contains(key);
    }

    // True only in the first frame that the key is held.
    public static bool GetKeyDown(KeyCode key)
    {
        return Engine.Keys.Contains(key) && !Engine.keysBefore.Contains(key);
    }

    public static float GetAxisRaw(string axisName)
    {
        // In this stub any name other than Horizontal reads W and S, unlike Unity, which looks
        // each axis up by name in its input settings.
        return axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);
    }

    private static float Axis(KeyCode positive, KeyCode negative)
    {
        return (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
    }
}

// Waits on the engine's clock.
public class WaitForSecondsRealtime
{
    internal readonly float seconds;

    public WaitForSecondsRealtime(float time)
    {
        seconds = time;
    }
}

public static class Engine
{
    public const float FrameTime = 0.02f;

    // The keys that the player holds in the frames to come.
    public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

    internal static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
    private static readonly List<Routine> routines = new List<Routine>();
    private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    private static int frames;
    private static bool loaded;

    public static double Clock => frames * (double)FrameTime;

    // Wakes the scene that has been built, in the order its objects were made.
    public static void Load()
    {
        loaded = true;
        foreach (GameObject gameObject in objects.ToArray())
        {
            Wake(gameObject);
        }
    }

    // One frame: pending Starts, FixedUpdate and the physics step, Update, coroutines, destroys.
    public static void Frame()
    {
        frames++;
        GameObject[] atStart = objects.ToArray();
        foreach (MonoBehaviour behaviour in Behaviours(atStart).Where(behaviour => !behaviour.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        // This stub runs exactly one FixedUpdate and one physics step per frame, while Unity runs
        // as many fixed steps as real time calls for, which can be none or several.
        foreach (MonoBehaviour behaviour in Behaviours(atStart).Where(behaviour => behaviour.started))
        {
            Send(behaviour, "FixedUpdate");
        }
        Physics.Step(FrameTime);
        foreach (MonoBehaviour behaviour in Behaviours(atStart).Where(behaviour => behaviour.started))
        {
            Send(behaviour, "Update");
        }
        foreach (Routine routine in routines.ToArray())
        {
            if (Clock >= routine.resumeAt - 1e-6)
            {
                Advance(routine);
            }
        }
        foreach (GameObject gameObject in destroyQueue.ToArray())
        {
            DestroyNow(gameObject);
        }
        destroyQueue.Clear();
        keysBefore.Clear();
        keysBefore.UnionWith(Keys);
    }

    // Destroys everything and zeroes the clock, as quitting does.
    public static void Reset()
    {
        foreach (GameObject gameObject in objects.ToArray())
        {
            DestroyNow(gameObject);
        }
        destroyQueue.Clear();
        routines.Clear();
        Keys.Clear();
        keysBefore.Clear();
        Physics.Reset();
        frames = 0;
        loaded = false;
    }

    internal static IEnumerable<GameObject> ActiveObjects()
    {
        return objects.Where(gameObject => gameObject.activeInHierarchy);
    }

    // The enabled behaviours on objects that are still there and active.
    private static IEnumerable<MonoBehaviour> Behaviours(GameObject[] from)
    {
        return from.Where(gameObject => !gameObject.destroyed && gameObject.activeInHierarchy)
            .SelectMany(gameObject => gameObject.components.OfType<MonoBehaviour>().ToArray())
            .Where(behaviour => behaviour.enabled);
    }

    // Awake runs once, when the object is first active, even on a disabled behaviour.
    internal static void Wake(GameObject gameObject)
    {
        if (!loaded || !gameObject.activeInHierarchy)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(behaviour => !behaviour.awoken).ToArray())
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }
    }

    internal static void WakeTree(GameObject gameObject)
    {
        Wake(gameObject);
        foreach (Transform child in gameObject.transform.children.ToArray())
        {
            WakeTree(child.gameObject);
        }
    }

    // Calls a message by name, whatever its access; as in Unity, a script's exception is
    // reported and the frame goes on.
    internal static void Send(Component component, string message, params object[] arguments)
    {
        Type type = component.GetType();
        if (!messages.TryGetValue((type, message), out MethodInfo method))
        {
            method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            messages[(type, message)] = method;
        }
        try
        {
            method?.Invoke(component, arguments);
        }
        catch (TargetInvocationException exception)
        {
            Console.Error.WriteLine(exception.InnerException);
        }
    }

    internal static void Send(GameObject gameObject, string message, params object[] arguments)
    {
        foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
        {
            Send(behaviour, message, arguments);
        }
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
    {
        Routine routine = new Routine { owner = owner, body = body };
        routines.Add(routine);
        Advance(routine);
    }

    // Runs a coroutine up to its next yield: null waits a frame, a WaitForSecondsRealtime its seconds.
    private static void Advance(Routine routine)
    {
        try
        {
            if (routine.body.MoveNext())
            {
                // Anything yielded other than a WaitForSecondsRealtime resumes in the next frame
                // here; Unity gives its other yield instructions their own waits.
                routine.resumeAt = Clock + (routine.body.Current is WaitForSecondsRealtime wait ? wait.seconds : FrameTime / 2);
                return;
            }
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
        routines.Remove(routine);
    }

    // Copies an object with its children and components, then points the copies' fields that
    // referred into the original at their twins.
    internal static T Instantiate<T>(T original, Transform parent, Vector3 position, Quaternion rotation) where T : Object
    {
        GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
        Dictionary<Object, Object> twins = new Dictionary<Object, Object>();
        List<GameObject> made = new List<GameObject>();
        GameObject copy = Copy(source, twins, made);
        foreach (KeyValuePair<Object, Object> pair in twins.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
        {
            for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        object value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object reference && twins.TryGetValue(reference, out Object twin) ? twin : value);
                    }
                }
            }
        }
        if (parent is null)
        {
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
        }
        copy.transform.Attach(parent);
        foreach (GameObject gameObject in made)
        {
            Wake(gameObject);
        }
        return (T)twins[original];
    }

    private static GameObject Copy(GameObject source, Dictionary<Object, Object> twins, List<GameObject> made)
    {
        GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localRotation = source.transform.localRotation;
        twins[source] = copy;
        twins[source.transform] = copy.transform;
        made.Add(copy);
        foreach (Component component in source.components.Where(component => !(component is Transform)))
        {
            twins[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
        }
        foreach (Transform child in source.transform.children)
        {
            Copy(child.gameObject, twins, made).transform.Attach(copy.transform);
        }
        return copy;
    }

    // Takes the children with it and stops their coroutines.
    private static void DestroyNow(GameObject gameObject)
    {
        if (gameObject.destroyed)
        {
            return;
        }
        foreach (Transform child in gameObject.transform.children.ToArray())
        {
            DestroyNow(child.gameObject);
        }
        gameObject.destroyed = true;
        gameObject.components.ForEach(component => component.destroyed = true);
        objects.Remove(gameObject);
        routines.RemoveAll(routine => ReferenceEquals(routine.owner.owner, gameObject));
        gameObject.transform.Attach(null);
    }

    private class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public double resumeAt;
    }
}
