// A plain stand-in of the Unity engine, not the engine itself: only the members that the game's
// scripts and example/ call. The host drives it through Engine, one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object equals null and is false as a bool.
    static bool Dead(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);

    // Destroyed at the end of the frame, children too.
    public static void Destroy(Object o)
    {
        // A component passed in is ignored in this stub, whereas Unity removes that component from
        // its object.
        if (o is GameObject g)
        {
            Engine.doomed.Add(g);
        }
    }

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    /// <summary>
    /// Unlike Unity, this stub ignores the rotation, copies no children and gives each component a
    /// shallow member-wise copy, so reference fields still point at the original's objects.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var source = (GameObject)original;
        var copy = new GameObject(source.name + "(Clone)");
        copy.transform.position = position;
        foreach (var c in source.components.Skip(1))
        {
            copy.components.Add(c.CopyTo(copy));
        }
        return copy;
    }
}

public class GameObject : Object
{
    public List<Component> components = new();
    public Transform transform;
    internal bool active = true, kept;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    // Active objects only.
    public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject owner)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        return c;
    }
}

public class Transform : Component
{
    public Vector3 position;
    internal List<Transform> children = new();
    public Transform parent { get; private set; }

    /// <summary>
    /// Unlike Unity, the transform is not removed from a previous parent's children, and a child's
    /// position does not follow its parent.
    /// </summary>
    public void SetParent(Transform p)
    {
        parent = p;
        p.children.Add(this);
    }

    public Transform GetChild(int index) => children[index];
}

public class MonoBehaviour : Component
{
    // 0 new, 1 awake, 2 started
    internal int state;
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class Collider2D : Component
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size;
}

public class Collision2D
{
    public GameObject gameObject;
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public float volume = 1;
    // There is no sound device: each clip is recorded with the volume it played at.
    public List<(AudioClip clip, float volume)> played = new();
    public void PlayOneShot(AudioClip clip) => played.Add((clip, volume));
}

public class HideInInspectorAttribute : Attribute
{
}

public class WaitForSeconds
{
    public float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public enum KeyCode
{
    Space,
    Escape
}

public struct Quaternion
{
    public static Quaternion identity;
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    /// <summary>
    /// A zero vector gives NaN components here, while Unity returns the zero vector.
    /// </summary>
    public Vector2 normalized => this * (1 / MathF.Sqrt(x * x + y * y));
    public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
}

public static class Application
{
    public static int targetFrameRate;
}

public static class QualitySettings
{
    public static int vSyncCount;
}

// Kept in memory only.
public static class PlayerPrefs
{
    internal static Dictionary<string, int> values = new();
    public static int GetInt(string key) => values.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => values[key] = value;
}

// Set by the host: the keys that go down in this frame and the held axes.
public static class Input
{
    public static HashSet<KeyCode> down = new();
    public static Dictionary<string, float> axes = new();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
}

// The host's side: the scene's objects, the frame loop and scene loading.
public static class Engine
{
    public static List<GameObject> objects = new();
    // Lays out a scene's objects; set by the host.
    public static Action<string> buildScene;
    internal static List<GameObject> doomed = new();
    internal static string scene, nextScene;
    static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
    static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();

    // A new start: no objects, coroutines, input or prefs.
    public static void Reset()
    {
        foreach (var o in objects.ToArray())
        {
            Kill(o);
        }
        routines.Clear();
        Input.axes.Clear();
        PlayerPrefs.values.Clear();
        Time.timeScale = 1;
    }

    // One frame of 1/50 s.
    public static void Frame()
    {
        Wake();
        Time.deltaTime = Time.timeScale / 50;
        Time.time += Time.deltaTime;
        if (Time.timeScale > 0)
        {
            // Unity runs FixedUpdate zero or more times per frame on its own fixed step. This stub
            // runs it exactly once in each frame whose timeScale is above 0.
            Send("FixedUpdate");
            Move();
        }
        Send("Update");
        foreach (var r in routines.ToArray())
        {
            if (!r.owner.gameObject || r.at <= Time.time)
            {
                routines.Remove(r);
                if (r.owner.gameObject)
                {
                    Resume(r.owner, r.routine);
                }
            }
        }
        Input.down.Clear();
        doomed.ForEach(Kill);
        doomed.Clear();
        if (nextScene != null)
        {
            foreach (var o in objects.ToArray())
            {
                if (!o.kept && o.transform.parent == null)
                {
                    Kill(o);
                }
            }
            (scene, nextScene) = (nextScene, null);
            buildScene(scene);
            Wake();
        }
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static void Call(Component c, string method, params object[] args) =>
        c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

    // Awake, then Start, for every new script before its first Update.
    static void Wake()
    {
        var fresh = Behaviours().Where(b => b.state == 0).ToList();
        foreach (var b in fresh)
        {
            b.state = 1;
            Call(b, "Awake");
        }
        foreach (var b in fresh)
        {
            b.state = 2;
            Call(b, "Start");
        }
    }

    static void Send(string method)
    {
        foreach (var b in Behaviours().Where(b => b.state == 2))
        {
            Call(b, method);
        }
    }

    // Moves the bodies, then tells the scripts of each box that begins to overlap another.
    static void Move()
    {
        var live = objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var o in live)
        {
            var rb = o.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                var p = o.transform.position;
                o.transform.position = new Vector3(p.x + rb.velocity.x * Time.deltaTime, p.y + rb.velocity.y * Time.deltaTime);
            }
        }
        var boxes = live.Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
        var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        foreach (var a in boxes)
        {
            foreach (var b in boxes.Where(b => a != b && Overlap(a, b)))
            {
                if (now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    bool trigger = a.isTrigger || b.isTrigger;
                    foreach (var script in a.gameObject.components.OfType<MonoBehaviour>())
                    {
                        // Unlike Unity's physics, contacts here change no velocity or position, so
                        // all bouncing is left to the scripts. An event is also sent with no
                        // Rigidbody2D on either side, which Unity requires.
                        Call(script, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { gameObject = b.gameObject });
                    }
                }
            }
        }
        touching = now;
    }

    static bool Overlap(BoxCollider2D a, BoxCollider2D b)
    {
        Vector3 p = a.transform.position, q = b.transform.position;
        return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
    }

    static void Kill(GameObject o)
    {
        o.destroyed = true;
        o.components.ForEach(c => c.destroyed = true);
        objects.Remove(o);
        o.transform.children.ForEach(c => Kill(c.gameObject));
    }
}
