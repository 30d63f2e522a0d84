// Stand-in for the Unity engine, which can't be had here: only the members that the scripts, the
// example and the tests call. Sounds, animations and scene loads are printed, a line each (its
// speaker and screen); Engine is its loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    bool destroyed;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    /// <summary>
    /// A copy here keeps the source's name, is always active and gets only its components, not its
    /// children; Unity adds (Clone) to the name, keeps the source's active state and copies the
    /// hierarchy.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var source = (GameObject)original;
        var copy = new GameObject(source.name) { tag = source.tag };
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        foreach (var c in source.components.Where(c => !(c is Transform)))
        {
            var clone = (Component)c.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        return copy;
    }

    /// <summary>
    /// Destroy here takes effect at once, calls no OnDisable or OnDestroy and leaves a destroyed
    /// component on its object; Unity destroys at the end of the frame, calls both and removes the
    /// component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0)
    {
        if (t > 0)
        {
            Engine.After(t, () => Destroy(obj));
            return;
        }
        obj.destroyed = true;
        if (obj is GameObject g) Engine.objects.Remove(g);
    }

    public static Object FindObjectOfType(Type type) =>
        Engine.Active.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    bool isActive = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool active
    {
        get { return isActive; }
        // Deactivating calls no OnDisable here, unlike Unity.
        set
        {
            bool enabling = value && !isActive;
            isActive = value;
            if (enabling) foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) b.Call("OnEnable");
        }
    }

    public Rigidbody rigidbody => GetComponent<Rigidbody>();

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// Adding a component runs no Awake or OnEnable here, unlike Unity on an active object; Start
    /// waits for the next Engine.Frame.
    /// </summary>
    Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Inactive descendants are included here; Unity's call without includeInactive skips them.
    /// </summary>
    public T[] GetComponentsInChildren<T>() where T : Component =>
        Engine.objects.Where(g => g.transform.IsChildOf(transform)).SelectMany(g => g.components.OfType<T>()).ToArray();

    public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();

    public T GetComponentInParent<T>() where T : Component
    {
        var c = GetComponent<T>();
        return c != null || transform.parent == null ? c : transform.parent.gameObject.GetComponentInParent<T>();
    }

    public static GameObject Find(string name) => Engine.Active.FirstOrDefault(g => g.name == name);

    /// <summary>
    /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active.Where(g => g.tag == tag).ToArray();

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

    /// <summary>
    /// A message that no component receives is dropped silently here; Unity's default options log
    /// an error.
    /// </summary>
    public void SendMessage(string method, object value = null)
    {
        foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(method, value);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public Animation animation => GetComponent<Animation>();
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
}

public class Behaviour : Component
{
    /// <summary>
    /// Changing enabled here calls neither OnEnable nor OnDisable, as Unity does.
    /// </summary>
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    internal void Call(string method, object value = null)
    {
        var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
    }

    public void Invoke(string method, float time) => Engine.After(time, () => Call(method));

    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.After((routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Engine
{
    internal static List<GameObject> objects = new();
    static List<(float at, Action action)> timers = new();
    static float time;
    internal static IEnumerable<GameObject> Active => objects.Where(g => g.active);

    internal static void After(float seconds, Action action) => timers.Add((time + seconds, action));

    static List<MonoBehaviour> Behaviours() =>
        Active.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

    public static void Start()
    {
        // Awake is never called in this stub, unlike Unity, which calls it before OnEnable.
        foreach (var b in Behaviours()) b.Call("OnEnable");
        StartAdded();
    }

    static void StartAdded()
    {
        foreach (var b in Behaviours().Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
    }

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds;
        time += seconds;
        StartAdded();
        // Only Update runs each frame here; Unity also calls FixedUpdate and LateUpdate.
        foreach (var b in Behaviours()) if (b && b.enabled && b.gameObject.active) b.Call("Update");
        foreach (var t in timers.Where(t => t.at <= time).ToList())
        {
            timers.Remove(t);
            t.action();
        }
    }

    public static void Clear()
    {
        objects.Clear();
        timers.Clear();
        time = 0;
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Transform parent;
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public bool IsChildOf(Transform other) => this == other || parent != null && parent.IsChildOf(other);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x}, {y}, {z})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}

public static class Time
{
    public static float deltaTime;
}

public static class Random
{
    static System.Random random = new System.Random();
    public static void InitState(int seed) { random = new System.Random(seed); }
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Prefs live only in memory for this run, unlike Unity, which saves them between runs.
    /// </summary>
    static Dictionary<string, object> prefs = new();
    public static void SetInt(string key, int value) { prefs[key] = value; }
    public static int GetInt(string key) => prefs.TryGetValue(key, out var v) ? (int)v : 0;
    public static void SetString(string key, string value) { prefs[key] = value; }
    public static string GetString(string key) => prefs.TryGetValue(key, out var v) ? (string)v : "";
    public static void DeleteAll() { prefs.Clear(); }
}

public static class Application
{
    public static void LoadLevel(string name) { Console.WriteLine($"loads scene {name}"); }
}

public class Collider : Component { }

public class Rigidbody : Component
{
    public Vector3 velocity;

    // An impulse on a unit mass.
    public void AddForceAtPosition(Vector3 force, Vector3 position) { velocity += force; }
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
    public Transform transform => collider.transform;
    public Rigidbody rigidbody => collider.gameObject.GetComponentInParent<Rigidbody>();
}

public static class Physics
{
    // A collider is the box of its transform's position and scale; a ray starting inside misses it.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
    {
        hit = default;
        direction = direction * (1 / direction.magnitude);
        foreach (var c in Engine.Active.Select(g => g.GetComponent<Collider>()).Where(c => c != null))
        {
            Vector3 p = c.transform.position, s = c.transform.localScale;
            float enter = float.MinValue, exit = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float a = (p[i] - s[i] / 2 - origin[i]) / direction[i], b = (p[i] + s[i] / 2 - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            if (enter >= 0 && enter <= exit && enter <= distance)
            {
                distance = enter;
                hit = new RaycastHit { collider = c, point = origin + direction * enter };
            }
        }
        return hit.collider != null;
    }
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public float pitch = 1;
    public void PlayOneShot(AudioClip clip) { Console.WriteLine($"{gameObject.name} plays {clip.name}"); }
    public void Play() { Console.WriteLine($"{gameObject.name} plays {clip.name}{(loop ? " looping" : "")}"); }
    public void Stop() { Console.WriteLine($"{gameObject.name} stops"); }
}

public class AnimationClip : Object { }

public class Animation : Behaviour
{
    public void Play(string clip) { Console.WriteLine($"{gameObject.name} animates {clip}"); }
}

public class Sprite : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Shader : Object { }

public class Material : Object
{
    public Shader shader;
    public Color color;
}

public class MeshRenderer : Component
{
    public Material material = new Material();
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    public Type type;
    public RequireComponent(Type type) { this.type = type; }
}

public class HideInInspector : Attribute { }
