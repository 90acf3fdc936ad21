// Stand-in for the Unity engine's core (namespace UnityEngine): objects and components, the
// messages and frame loop, scenes, time, input, the application and PlayerPrefs. Engine is the
// host's side of it: it registers the scenes, runs the frames and keeps what was printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine;

public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    public static readonly List<string> output = new List<string>();
    public static bool quit;
    internal static bool building;
    internal static int pendingLoad = -1;
    static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>What the screen or the device shows goes to standard output, the player log to standard error.</summary>
    public static void Print(string line, bool shown)
    {
        output.Add(line);
        (shown ? Console.Out : Console.Error).WriteLine(line);
    }

    /// <summary>Destroys all but the kept objects, builds the registered scene, then wakes it.</summary>
    public static void LoadScene(int index)
    {
        foreach (var go in objects.Where(o => o.transform.parent is null && !o.keep).ToList()) DestroyNow(go);
        building = true;
        try { scenes[index](); } finally { building = false; }
        foreach (var go in objects.Where(o => o.transform.parent is null).ToList()) Wake(go);
        Print("Scene " + index + " loaded", true);
    }

    /// <summary>Keeps an object out of the scene as an asset to instantiate.</summary>
    public static GameObject Prefab(GameObject go)
    {
        objects.Remove(go);
        go.live = false;
        foreach (var child in go.transform.children) Prefab(child.gameObject);
        return go;
    }

    public static void Frame(float seconds = 1f / 60)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        foreach (var b in Behaviours()) if (!b.started && Live(b)) { b.started = true; Call(b, "Start", null); }
        // FixedUpdate runs exactly once per frame here, with deltaTime fixed at 1/60 s times
        // timeScale. Unity instead runs it zero or more times per frame at a fixed step.
        Each("FixedUpdate");
        Triggers();
        if (Input.mouseUp) Click();
        Each("Update");
        foreach (var b in Behaviours()) if (b.started && Live(b)) RunInvokes(b);
        Each("LateUpdate");
        var due = doomed.Where(d => d.due <= Time.time).ToList();
        doomed.RemoveAll(d => d.due <= Time.time);
        foreach (var d in due) DestroyNow(d.obj);
        Input.keyDown = KeyCode.None;
        Input.mouseUp = false;
        if (pendingLoad >= 0)
        {
            int index = pendingLoad;
            pendingLoad = -1;
            LoadScene(index);
        }
    }

    /// <summary>Back to a fresh launch, for tests: no objects, empty prefs, no ad ready.</summary>
    public static void Reset()
    {
        foreach (var go in objects.ToList()) DestroyNow(go);
        doomed.Clear();
        touching.Clear();
        output.Clear();
        AndroidJavaObject.calls.Clear();
        PlayerPrefs.DeleteAll();
        Advertisement.ready = false;
        Time.time = 0;
        Time.timeScale = 1;
        pendingLoad = -1;
        quit = false;
    }

    /// <summary>A typed value as a message or the host gives it; a Vector3 takes three numbers.</summary>
    public static object Parse(string text, Type type)
    {
        if (type == typeof(Vector3))
        {
            var n = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n[1], n[2]);
        }
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static List<MonoBehaviour> Behaviours() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static bool Live(Component c) => !c.destroyed && c.gameObject.live && c.gameObject.activeInHierarchy;

    static void Each(string message)
    {
        foreach (var b in Behaviours()) if (b.started && Live(b)) Call(b, message, null);
    }

    /// <summary>Calls the named method of a script, public or not; an exception is printed and play goes on.</summary>
    internal static bool Call(Component c, string name, object arg)
    {
        if (!methods.TryGetValue((c.GetType(), name), out var m))
        {
            for (var t = c.GetType(); m == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            methods[(c.GetType(), name)] = m;
        }
        if (m == null) return false;
        try
        {
            var args = m.GetParameters().Select((p, i) => i == 0 && arg != null
                ? (arg is string s && p.ParameterType != typeof(string) ? Parse(s, p.ParameterType) : arg)
                : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            m.Invoke(c, args);
        }
        catch (Exception e)
        {
            e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Print(e.GetType().Name + ": " + e.Message, false);
        }
        return true;
    }

    internal static bool SendTo(GameObject go, string name, object arg)
    {
        bool found = false;
        foreach (var c in go.components.ToList()) if (!c.destroyed) found |= Call(c, name, arg);
        return found;
    }

    static void RunInvokes(MonoBehaviour b)
    {
        for (int k = 0; k < b.invokes.Count; k++)
        {
            var (method, due, rate) = b.invokes[k];
            if (due > Time.time) continue;
            if (rate < 0) b.invokes.RemoveAt(k--);
            else b.invokes[k] = (method, due + rate, rate);
            Call(b, method, null);
        }
    }

    static List<Collider> Colliders() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();

    /// <summary>
    /// Any overlapping pair that includes a trigger gets messages here, even when neither object
    /// has a Rigidbody. Unity needs a Rigidbody on one of them.
    /// </summary>
    static void Triggers()
    {
        var cs = Colliders();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < cs.Count; i++)
            for (int j = i + 1; j < cs.Count; j++)
                if ((cs[i].isTrigger || cs[j].isTrigger) && cs[i].Overlaps(cs[j])) now.Add((cs[i], cs[j]));
        foreach (var p in now)
        {
            if (!touching.Contains(p)) Both(p, "OnTriggerEnter");
            Both(p, "OnTriggerStay");
        }
        foreach (var p in touching) if (!now.Contains(p)) Both(p, "OnTriggerExit");
        touching = now;
    }

    static void Both((Collider a, Collider b) p, string message)
    {
        if (Live(p.a)) SendTo(p.a.gameObject, message, p.b);
        if (Live(p.b)) SendTo(p.b.gameObject, message, p.a);
    }

    /// <summary>
    /// OnMouseUp goes to the nearest collider under the pointer on the release frame, with no press
    /// needed. Unity sends it to the object that received OnMouseDown.
    /// </summary>
    static void Click()
    {
        var cam = Camera.main;
        if (cam == null) return;
        var ray = cam.ScreenPointToRay(Input.mousePosition);
        Collider nearest = null;
        float best = float.MaxValue;
        foreach (var c in Colliders()) if (c.Raycast(ray, out var hit, best)) { nearest = c; best = hit.distance; }
        if (nearest is not null) SendTo(nearest.gameObject, "OnMouseUp", null);
    }

    internal static void Awake(MonoBehaviour b)
    {
        if (building || b.awoken || !b.gameObject.live || !b.gameObject.activeInHierarchy) return;
        b.awoken = true;
        Call(b, "Awake", null);
    }

    internal static void Wake(GameObject go)
    {
        if (building || !go.live || !go.activeInHierarchy) return;
        foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Awake(b);
        foreach (var t in go.transform.children.ToList()) Wake(t.gameObject);
    }

    internal static void Doom(Object obj, float due) => doomed.Add((obj, due));

    /// <summary>
    /// Destroying sends no OnDisable or OnDestroy here, unlike Unity, which calls them on the
    /// destroyed scripts.
    /// </summary>
    static void DestroyNow(Object obj)
    {
        if (obj is null || obj.destroyed) return;
        obj.destroyed = true;
        if (obj is GameObject go)
        {
            foreach (var t in go.transform.children.ToList()) DestroyNow(t.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
            go.live = false;
            foreach (var c in go.components) c.destroyed = true;
        }
        else if (obj is Component c) c.gameObject.components.Remove(c);
    }

    /// <summary>Copies an object with its children and components; references inside point at the copy's own parts.</summary>
    internal static GameObject Clone(GameObject original)
    {
        var map = new Dictionary<Object, Object>();
        var copy = Copy(original, null, map);
        copy.name = original.name + "(Clone)";
        foreach (var c in map.Values.OfType<Component>())
            for (var t = c.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    else if (v is Object[] array)
                    {
                        var a = (Object[])array.Clone();
                        for (int i = 0; i < a.Length; i++) if (a[i] is not null && map.TryGetValue(a[i], out var e)) a[i] = e;
                        f.SetValue(c, a);
                    }
                }
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
    {
        var go = new GameObject(original.name) { tag = original.tag, active = original.active };
        map[original] = go;
        map[original.transform] = go.transform;
        go.transform.parent = parent;
        go.transform.localPosition = original.transform.localPosition;
        go.transform.localRotation = original.transform.localRotation;
        foreach (var c in original.components.Skip(1))
        {
            var k = (Component)c.Copy();
            k.gameObject = go;
            if (k is MonoBehaviour b) { b.awoken = b.started = false; b.invokes = new List<(string, float, float)>(); }
            go.components.Add(k);
            map[c] = k;
        }
        foreach (var child in original.transform.children) Copy(child.gameObject, go.transform, map);
        return go;
    }
}

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }
    public override string ToString() => name;
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
    internal object Copy() => MemberwiseClone();

    /// <summary>As in Unity, a destroyed object equals null.</summary>
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj) => Engine.Doom(obj, float.NegativeInfinity);
    public static void Destroy(Object obj, float t) => Engine.Doom(obj, Time.time + t);
    /// <summary>
    /// Only a GameObject is accepted here, and a component throws an InvalidCastException. Unity
    /// instead keeps the component's root object.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        // Only a GameObject original works here, and a component leads to a
        // NullReferenceException. Unity would copy the component's object and return the copied
        // component.
        var go = Engine.Clone(original as GameObject);
        go.transform.position = position;
        go.transform.rotation = rotation;
        Engine.Wake(go);
        return go as T;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true, live = true, keep;
    public string tag = "Untagged";
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        // No OnEnable or OnDisable is sent here, unlike Unity.
        active = value;
        if (value) Engine.Wake(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour b) Engine.Awake(b);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t is not null; t = t.parent)
            if (t.gameObject.GetComponent<T>() is T c) return c;
        return default;
    }

    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

    /// <summary>Calls the method on every component that has it, the value converted to its parameter's type.</summary>
    public void SendMessage(string methodName, object value = null)
    {
        if (activeInHierarchy && !Engine.SendTo(this, methodName, value))
            Engine.Print("SendMessage " + methodName + " has no receiver!", false);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    internal List<(string method, float due, float rate)> invokes = new List<(string, float, float)>();
    public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1f));
    public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
    public static void print(object message) => Debug.Log(message);
}

public sealed class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    Transform parentTransform;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    /// <summary>Setting it keeps the world position and rotation, as in Unity.</summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            var p = position;
            var r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = p;
            rotation = r;
        }
    }

    public Vector3 position
    {
        get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
        set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
}

public static class Time
{
    public static float timeScale = 1f;
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public enum KeyCode { None, Escape }

public static class Input
{
    /// <summary>Set by the host for one frame.</summary>
    public static KeyCode keyDown;
    public static bool mouseUp;
    public static Vector3 mousePosition;
    public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
    /// <summary>
    /// Only button 0 can report up here, and any other button always gives false, unlike Unity.
    /// </summary>
    public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
}

public static class Application
{
    /// <summary>
    /// Setting this changes nothing here, since frames run only when the host calls Engine.Frame,
    /// unlike Unity, which uses it to limit the frame rate.
    /// </summary>
    public static int targetFrameRate = -1;
    public static void LoadLevel(int index) => Engine.pendingLoad = index;
    /// <summary>
    /// The URL is only printed here, whereas Unity opens it.
    /// </summary>
    public static void OpenURL(string url) => Engine.Print("URL opened: " + url, true);

    public static void Quit()
    {
        Engine.quit = true;
        Engine.Print("Application quit", true);
    }
}

public static class QualitySettings
{
    /// <summary>
    /// This only prints, and the level is neither changed nor kept, unlike Unity's SetQualityLevel,
    /// which switches the quality level.
    /// </summary>
    public static void SetQualityLevel(int index, bool applyExpensiveChanges) => Engine.Print("Quality level set to " + index, true);
}

public static class Debug
{
    public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null", false);
}

/// <summary>In memory; a file named by PLAYERPREFS keeps them between runs, as a phone keeps them between launches.</summary>
public static class PlayerPrefs
{
    static readonly string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
    static readonly Dictionary<string, int> prefs = file != null && File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) ? v : defaultValue;

    public static void SetInt(string key, int value)
    {
        prefs[key] = value;
        if (file != null) File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public static void DeleteAll() => prefs.Clear();
}

public sealed class SerializeField : Attribute { }
public sealed class HideInInspector : Attribute { }
public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

/// <summary>
/// This attribute is ignored here, so AddComponent does not add the required component, as Unity
/// does.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
