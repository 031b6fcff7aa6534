// Stand-in for the Unity engine: a plain scene of GameObjects and components, script messages found by
// reflection, coroutines, and Engine.RunFrame, which does what the engine's player loop does for one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Has no == overload, so a destroyed object never compares equal to null here, unlike Unity,
    /// where it does.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.all)
            {
                if (!go.activeInHierarchy) { continue; }
                T found = go.GetComponent<T>();
                if (found != null) { return found; }
            }
            return null;
        }

        /// <summary>
        /// Only a GameObject is handled here, so a component passed in stays. The object goes at
        /// once with OnDisable but no OnDestroy, while Unity waits for the end of the frame, sends
        /// OnDestroy and destroys the children too.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null) { return; }
            go.SetActive(false);
            go.transform.parent = null;
            GameObject.all.Remove(go);
        }
    }

    /// <summary>Not engine API: what the engine's player loop does, for the host and the tests.</summary>
    public static class Engine
    {
        public static int RunningCoroutines;

        /// <summary>Runs one frame of dt seconds: time, then Update on each active script, then coroutines.</summary>
        public static void RunFrame(float dt)
        {
            // smoothDeltaTime is set to dt without smoothing, unlike Unity, which averages it over
            // recent frames.
            Time.deltaTime = Time.smoothDeltaTime = dt;
            Time.time += dt;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) { continue; }
                foreach (Component c in go.components) { if (c is MonoBehaviour m) { scripts.Add(m); } }
            }
            foreach (MonoBehaviour m in scripts)
            {
                if (!m.isActiveAndEnabled) { continue; }
                if (!m.started) { m.started = true; m.Send("Start"); }
                // Only Start and Update are sent each frame, while Unity also sends FixedUpdate
                // and LateUpdate.
                m.Send("Update");
            }
            int running = 0;
            foreach (MonoBehaviour m in scripts) { running += m.StepCoroutines(); }
            RunningCoroutines = running;
        }

        /// <summary>Empties the scene and sets the clock back to 0.</summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            Time.time = Time.deltaTime = Time.smoothDeltaTime = 0;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        private bool active = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour m) { m.Activate(); }
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) { if (c is T t) { return t; } }
            return null;
        }

        public void SetActive(bool value)
        {
            if (value == active) { return; }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) { transform.Broadcast(value); }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        private Transform _parent;
        private List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null) { _parent.children.Remove(this); }
                _parent = value;
                if (value != null) { value.children.Add(this); }
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) { return null; }
            }
            return t;
        }

        internal void Broadcast(bool enable)
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                if (c is MonoBehaviour m)
                {
                    if (enable) { m.Activate(); }
                    else if (m.enabled) { m.StopAllCoroutines(); m.Send("OnDisable"); }
                }
            }
            foreach (Transform child in children.ToArray())
            {
                if (child.gameObject.activeSelf) { child.Broadcast(enable); }
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) { return; }
                _enabled = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour m) { m.Send(value ? "OnEnable" : "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object waitFor;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        private bool awoken;
        private List<Coroutine> coroutines = new List<Coroutine>();

        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { if (method != null) { method.Invoke(this, null); } }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (enabled) { Send("OnEnable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine };
            if (Advance(co)) { coroutines.Add(co); }
            return co;
        }

        public void StopAllCoroutines() { coroutines.Clear(); }

        private static bool Advance(Coroutine co)
        {
            if (!co.routine.MoveNext()) { return false; }
            co.waitFor = co.routine.Current;
            if (co.waitFor is WaitForSeconds w) { w.until = Time.time + w.seconds; }
            return true;
        }

        internal int StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) { continue; }
                // A yielded Coroutine or nested enumerator counts as ready on the next frame,
                // unlike Unity, which waits until it finishes; only WaitForSeconds and web-request
                // waits hold a routine here.
                bool ready = co.waitFor is WaitForSeconds w ? Time.time >= w.until
                    : co.waitFor is UnityWebRequestAsyncOperation op ? op.isDone : true;
                if (ready && !Advance(co)) { coroutines.Remove(co); }
            }
            return coroutines.Count;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();
        /// <summary>min inclusive, max exclusive; answers min when max is not above it.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>The machine's own platform; this stand-in never runs on Android.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) { return RuntimePlatform.WindowsPlayer; }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }
    }

    /// <summary>There is no Android runtime here.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { throw new NotSupportedException("no Android runtime"); }
        public F GetStatic<F>(string field) { throw new NotSupportedException(); }
        public R Call<R>(string method, params object[] args) { throw new NotSupportedException(); }
        public R CallStatic<R>(string method, params object[] args) { throw new NotSupportedException(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only a flag changes, and no particles are emitted.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.* beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Each matching file is read as a TextAsset, so asking for another asset type gives
            // null, unlike Unity, which loads assets of that type.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) { return null; }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
            }
            return null;
        }
    }
}
