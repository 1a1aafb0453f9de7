// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Events,
// UnityEngine.EventSystems): objects and components, the frame loop and lifecycle, coroutines,
// scenes, plain 2D physics and the state of animators, audio, sprites and cameras. Not Unity's code:
// only what the game's scripts call, plus Engine, through which the host (example, tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 ClampMagnitude(Vector2 v, float max) => v.magnitude > max ? v.normalized * max : v;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Prints only x and y, unlike Unity's Vector3, which also prints z.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    /// <summary>Only rotations about z are kept (a 2D game).</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(0, 0, z) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f, Deg2Rad = 0.01745329f;
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers until InitState is called. Unity
        /// picks a different seed at each start.
        /// </summary>
        internal static System.Random rng = new System.Random(1);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, fixedDeltaTime = 0.02f, time, unscaledTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Log("Exception: " + e);
    }

    public static class Application
    {
        public static bool isQuitting;
        /// <summary>
        /// Only raises the flag that stops Engine.Run. Unity also sends OnApplicationQuit, and no
        /// such message is sent here.
        /// </summary>
        public static void Quit() => isQuitting = true;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Both draw nothing here, while Unity draws them in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        /// <summary>
        /// Gives the bare name, whereas Unity's Object.ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Only GameObjects are removed when the queue is processed at the end of the frame. A
        /// Component passed here stays on its object, unlike Unity, which removes it.
        /// </summary>
        public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
        public static void DontDestroyOnLoad(Object obj) => Engine.Root(obj).kept = true;
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Works only for GameObjects and Components here. Clone finds no owning GameObject for a
        /// ScriptableObject and fails, while Unity copies such assets.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Engine.Clone(original);
            Transform t = Engine.Root(copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
        internal Object Copy() => (Object)MemberwiseClone();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept, prefab, activeSelfValue = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (Engine.IsLive(this)) Engine.Wake(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.live.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started, enabledCalled;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) return default;
            T own = GetComponent<T>();
            return own != null ? own : transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
        /// <summary>
        /// Searches parents whether or not they are active. Unity's GetComponentInParent by default
        /// returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            T own = GetComponent<T>();
            return own != null || transform.parent == null ? own : transform.parent.GetComponentInParent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition;
        public float localAngle;

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public int childCount => children.Count;
        /// <summary>
        /// Matches only a direct child by its exact name, while Unity's Transform.Find also accepts
        /// a path through nested children.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        float angle => localAngle + (parentValue == null ? 0 : parentValue.angle);
        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.eulerAngles.z - (parentValue == null ? 0 : parentValue.angle);
        }

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + Rotate(localPosition, parentValue.angle);
            set => localPosition = parentValue == null ? value : Rotate(value - parentValue.position, -parentValue.angle);
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double a = degrees * Mathf.Deg2Rad, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            float ang = angle;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = Quaternion.Euler(0, 0, ang); }
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (awoken && gameObject.activeInHierarchy) Engine.SetEnabled(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
    }

    public class Coroutine
    {
        internal Component owner;
        internal IEnumerator routine;
        internal Func<bool> waiting;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Has no gravity, so bodies move only by their velocity and drag. Unity's Rigidbody2D falls
    /// under a gravity scale of 1 by default.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, drag;
    }

    /// <summary>Every collider is a circle of this radius around its object.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public float radius = 0.5f;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D { }

    public class Sprite : Object { public Sprite(string name) => this.name = name; }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    /// <summary>Functions that a clip's animation events call, by the trigger that plays the clip.</summary>
    public class RuntimeAnimatorController : Object
    {
        public Dictionary<string, (float time, string function)[]> events = new Dictionary<string, (float, string)[]>();
        public RuntimeAnimatorController(string name) => this.name = name;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.events.TryGetValue(name, out var clip))
                Engine.StartCoroutine(this, Play(clip));
        }

        IEnumerator Play((float time, string function)[] clip)
        {
            float done = 0;
            foreach (var e in clip)
            {
                yield return new WaitForSeconds(e.time - done);
                done = e.time;
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Call(script, e.function);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend;
        public bool loop;
        float? startedAt;
        public void Play() => startedAt = Time.unscaledTime;
        public void Stop() => startedAt = null;
        /// <summary>
        /// Ignores pitch: a clip counts as playing for its full length at any pitch, whereas in
        /// Unity a higher pitch ends it sooner.
        /// </summary>
        public bool isPlaying => startedAt != null && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);
    }

    public class Canvas : Behaviour { }

    public class Texture : Object { public int width, height; }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public byte[] data;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) { this.width = width; this.height = height; }
        /// <summary>
        /// Takes any array without checking its size. Unity throws when fewer bytes are given than
        /// the width, height and format need.
        /// </summary>
        public void LoadRawTextureData(byte[] bytes) => data = bytes;
        public void Apply() { }
    }

    /// <summary>An orthographic camera over a 1280x720 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Looks only at the first active object tagged MainCamera and does not check that its
        /// Camera is enabled. Unity picks among enabled cameras with that tag.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / 720;
            return transform.position + new Vector3((p.x - 640) * unit, (p.y - 360) * unit, 0);
        }
    }

    /// <summary>
    /// The host's part of the engine: scene registry, the frame loop, lifecycle, coroutines and
    /// physics. Under Unity the engine itself does this.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static readonly List<GameObject> live = new List<GameObject>();
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int activeScene = -1, pendingScene = -1;
        static bool building;
        static float fixedTime;

        /// <summary>Clears every object, scene and clock, as at a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var g in live.ToList()) Kill(g);
            live.Clear(); scenes.Clear(); destroyQueue.Clear(); coroutines.Clear(); touching.Clear();
            activeScene = pendingScene = -1;
            Time.timeScale = 1; Time.time = Time.unscaledTime = fixedTime = 0;
            Application.isQuitting = false;
            Random.InitState(1);
        }

        /// <summary>Takes an object built by a scene builder out of every scene, as a prefab template.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var g in Tree(go)) { live.Remove(g); g.prefab = true; }
            return go;
        }

        public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name);

        internal static GameObject Root(Object o)
        {
            Transform t = o is Component c ? c.transform : ((GameObject)o).transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        internal static bool IsLive(GameObject g) => !building && !g.prefab && !g.destroyed;

        public static void LoadScene(int index)
        {
            foreach (var g in live.Where(g => !Root(g).kept).ToList()) Kill(g);
            activeScene = index;
            building = true;
            int first = live.Count;
            try { scenes[index].build(); }
            finally { building = false; }
            var created = live.Skip(first).ToList();
            foreach (var g in created) foreach (var c in g.components.ToList()) if (!c.awoken && g.activeInHierarchy) Wake(c);
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject root = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            foreach (var g in Tree(root))
            {
                var copy = (GameObject)g.Copy();
                copy.prefab = false; copy.kept = false; copy.components = new List<Component>();
                map[g] = copy;
                foreach (var c in g.components)
                {
                    var cc = (Component)c.Copy();
                    cc.awoken = cc.started = cc.enabledCalled = false;
                    map[c] = cc;
                    copy.components.Add(cc);
                }
                copy.name = g == root ? g.name + "(Clone)" : g.name;
            }
            foreach (var (from, to) in map.ToList())
                for (Type t = to.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(to) is Object o && map.TryGetValue(o, out var inside)) f.SetValue(to, inside);
            foreach (var t in map.Values.OfType<Transform>()) t.children = t.children.Select(c => (Transform)map[c]).ToList();
            var newRoot = (GameObject)map[root];
            newRoot.transform.SetParent(null, true);
            foreach (var g in Tree(newRoot)) live.Add(g);
            if (!building) foreach (var g in Tree(newRoot)) foreach (var c in g.components) if (g.activeInHierarchy) Wake(c);
            return (T)map[original];
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a script's message method, if it has one; an exception is logged, as Unity does.</summary>
        public static object Call(Component c, string name, params object[] args)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static bool Runs(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void Wake(Component c)
        {
            if (c.awoken || !(c is MonoBehaviour)) { c.awoken = true; return; }
            c.awoken = true;
            Call(c, "Awake");
            if (Runs(c)) SetEnabled((Behaviour)c, true);
        }

        internal static void SetEnabled(Behaviour b, bool on)
        {
            if (!(b is MonoBehaviour) || b.enabledCalled == on) return;
            b.enabledCalled = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool on)
        {
            if (!IsLive(g)) return;
            foreach (var x in Tree(g))
                foreach (var c in x.components.ToList())
                    if (on && x.activeInHierarchy && !c.awoken) Wake(c);
                    else if (c.awoken && c is Behaviour b && b.enabled) SetEnabled(b, on && x.activeInHierarchy);
        }

        static void Kill(GameObject g)
        {
            foreach (var x in Tree(g).ToList())
            {
                // Scripts get OnDisable but never OnDestroy, whereas Unity calls OnDestroy on each
                // script of a destroyed object.
                foreach (var c in x.components) { if (c is Behaviour b && b.enabledCalled) SetEnabled(b, false); c.destroyed = true; }
                x.destroyed = true;
                live.Remove(x);
            }
            g.transform.SetParent(null, false);
        }

        internal static Coroutine StartCoroutine(Component owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        static bool Step(Coroutine co)
        {
            try { if (!co.routine.MoveNext()) return false; }
            catch (Exception e) { Debug.LogException(e); return false; }
            float until;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: until = Time.time + w.seconds; co.waiting = () => Time.time >= until - 1e-4f; break;
                case WaitForSecondsRealtime w: until = Time.unscaledTime + w.seconds; co.waiting = () => Time.unscaledTime >= until - 1e-4f; break;
                // Anything else waits exactly one frame, including a nested IEnumerator, a
                // Coroutine or WaitForEndOfFrame. Unity waits for a yielded coroutine to finish.
                default: co.waiting = () => true; break;
            }
            return true;
        }

        static IEnumerable<Component> Scripts() =>
            live.ToList().SelectMany(g => g.components.ToList()).Where(c => c is MonoBehaviour && Runs(c));

        static void Send(string message, Func<Component, bool> when = null)
        {
            foreach (var c in Scripts().ToList())
                if (Runs(c) && (when == null || when(c))) { if (message == "Start") c.started = true; Call(c, message); }
        }

        /// <summary>Runs the game for about this many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !Application.isQuitting; i++) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, then destroys and scene loads.</summary>
        public static void Frame()
        {
            Send("Start", c => !c.started);
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics();
            }
            Send("Start", c => !c.started);
            // No LateUpdate follows Update, unlike in Unity's frame.
            Send("Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (co.waiting() && !Step(co)) coroutines.Remove(co);
            }
            foreach (var o in destroyQueue.ToList()) if (o is GameObject g) Kill(g);
            destroyQueue.Clear();
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
        }

        static void Physics()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
            {
                rb.velocity = rb.velocity * (1 / (1 + dt * rb.drag));
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            }
            var colliders = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == rbb) continue;
                    Vector2 d = b.transform.position - a.transform.position;
                    float overlap = a.radius + b.radius - d.magnitude;
                    if (overlap <= 0) continue;
                    if (a.isTrigger || b.isTrigger) now.Add((a, b));
                    else { Push(ra, rbb, d.normalized, overlap); Push(rbb, ra, -d.normalized, overlap); }
                }
            // Only enter and exit messages are sent. Unity also sends OnTriggerStay2D each step
            // and the OnCollision2D messages for solid contacts.
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) { Trigger(a, b, "OnTriggerEnter2D"); Trigger(b, a, "OnTriggerEnter2D"); }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) { Trigger(a, b, "OnTriggerExit2D"); Trigger(b, a, "OnTriggerExit2D"); }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>A body moving into another solid body shoves it along, in proportion to their masses.</summary>
        static void Push(Rigidbody2D mover, Rigidbody2D other, Vector2 normal, float overlap)
        {
            if (mover == null || other == null) return;
            float along = mover.velocity.x * normal.x + mover.velocity.y * normal.y;
            // Solid overlaps are settled only by a body moving toward the other, so two resting
            // bodies that overlap stay overlapped. Unity's solver separates them.
            if (along <= 0) return;
            other.transform.position = other.transform.position + (Vector3)(normal * overlap);
            other.velocity = normal * (along * mover.mass / (mover.mass + other.mass));
        }

        static void Trigger(Collider2D self, Collider2D other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour && Runs(c)) Call(c, message, other);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() =>
            new Scene { buildIndex = Engine.activeScene, name = Engine.activeScene < 0 ? null : Engine.scenes[Engine.activeScene].name };

        /// <summary>Loads at the end of the frame, as in Unity.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        /// <summary>
        /// An unknown name gives index -1, which leaves no scene pending, so nothing loads and
        /// nothing is logged. Unity logs an error.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
