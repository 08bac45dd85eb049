// Stand-in for the Unity engine: game objects and components, behaviour messages, coroutines and
// invokes, transforms, input, time, plain trigger physics, the animator with its clip events,
// audio without a device, player prefs and scene loading. The engine is not rebuilt: this lets the
// scripts in src/ run, one frame at a time, when the host calls Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = source.Clone();
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.inScene = true;
            Engine.roots.Add(clone);
            if (original is GameObject) return (T)(Object)clone;
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Engine.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            if (inScene) Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parentT == null ? inScene : transform.parentT.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable is sent, unlike Unity, which calls them
        /// when activation changes.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Unlike Unity, which finds components only on active objects, this returns the object's
        /// own component even when it is inactive; only inactive children are skipped.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponent<T>() ?? transform.children.Where(c => c.gameObject.activeSelf)
                .Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public static GameObject Find(string name) { return Engine.Objects().FirstOrDefault(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects().Where(g => g.tag == tag).ToArray(); }

        internal GameObject Clone()
        {
            var clone = new GameObject(name, false) { tag = tag, active = active };
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            foreach (var c in components) clone.components.Add(c.CloneTo(clone));
            foreach (var child in transform.children) child.gameObject.Clone().transform.parent = clone.transform;
            return clone;
        }

        internal void Send(string message, params object[] args)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) {
                if (activeInHierarchy) b.Call(message, args);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal virtual Component CloneTo(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }

        internal virtual void Tick(float deltaTime) { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        Vector3 local;
        Quaternion localRot = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public bool hasChanged;

        public Transform parent
        {
            get { return parentT; }
            set {
                parentT?.children.Remove(this);
                Engine.roots.Remove(gameObject);
                parentT = value;
                // Unlike Unity, a null parent throws here, and the local position is kept rather
                // than the world position, so a child moves unless its local position is set next.
                value.children.Add(this);
                hasChanged = true;
            }
        }

        public Vector3 localPosition { get { return local; } set { local = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }

        public Vector3 position
        {
            get { return parentT == null ? local : parentT.position + parentT.rotation * local; }
            set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void LookAt(Vector3 worldPosition)
        {
            if ((worldPosition - position).magnitude > 0f) rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        List<Coroutine> coroutines = new List<Coroutine>();
        List<(string method, double next, float period)> invokes = new List<(string, double, float)>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (coroutine.Resume()) coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add((methodName, Engine.time + time, repeatRate));
        }

        internal void Call(string method, params object[] args)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }

        internal void RunTimers()
        {
            for (int i = 0; i < invokes.Count; i++) {
                var (method, next, period) = invokes[i];
                if (Engine.time + 1e-6 < next) continue;
                invokes[i] = (method, next + period, period);
                Call(method);
            }
            foreach (var c in coroutines.ToList()) {
                if (coroutines.Contains(c) && c.Due && !c.Resume()) coroutines.Remove(c);
            }
        }

        internal override Component CloneTo(GameObject owner)
        {
            var clone = (MonoBehaviour)base.CloneTo(owner);
            clone.started = false;
            clone.coroutines = new List<Coroutine>();
            clone.invokes = new List<(string, double, float)>();
            return clone;
        }
    }

    public class Coroutine
    {
        internal readonly IEnumerator routine;
        double wake;
        int frame;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        internal bool Due { get { return Engine.frame > frame && Engine.time + 1e-6 >= wake; } }

        // Runs to the next yield; false once the routine has ended.
        internal bool Resume()
        {
            if (!routine.MoveNext()) return false;
            frame = Engine.frame;
            wake = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only these ten keys exist, numbered 0 to 9 in this order, unlike Unity's KeyCode values.
    /// </summary>
    public enum KeyCode { None, Return, Space, A, D, E, G, S, W, LeftShift }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static float GetAxisRaw(string axisName)
        {
            // Any name other than "Horizontal" reads W and S, where Unity throws for an axis that
            // is not set up; arrow keys are not read either.
            return axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);
        }

        static float Axis(KeyCode plus, KeyCode minus) { return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, which the host captures, instead of Unity's console and log
        /// file.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory, so values are gone when the program exits, unlike Unity, which
        /// saves them to disk.
        /// </summary>
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0f) { return floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { floats[key] = value; }
        public static void DeleteKey(string key) { floats.Remove(key); }
        public static void DeleteAll() { floats.Clear(); }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class AudioClip : Object { }

    // There is no sound device: the names of the clips played are kept for the host to show.
    public class AudioSource : Behaviour
    {
        public static readonly List<string> played = new List<string>();
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { played.Add(clip?.name); }
    }

    // A sphere of the stand-in's own radius around the transform's position.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;
    }

    // The ground is the plane y = 0.
    public class CharacterController : Collider
    {
        public bool detectCollisions = true;
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded) p.y = 0f;
            transform.position = p;
        }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        public bool IsName(string name) { return name == state; }
    }

    public class Animator : Behaviour
    {
        class Clip
        {
            public string state;
            public float length;
            public (float time, string method)[] events;
        }

        readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        readonly HashSet<string> triggers = new HashSet<string>();
        Clip playing;
        float time;

        // Set up by the scene: the trigger plays the clip, calling each event's method at its time.
        public void AddClip(string trigger, string state, float length, params (float time, string method)[] events)
        {
            clips[trigger] = new Clip { state = state, length = length, events = events };
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            floats[name] = current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
        }

        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { integers[name] = value; }

        public void SetTrigger(string name)
        {
            if (clips.TryGetValue(name, out var clip)) {
                playing = clip;
                time = 0f;
            }
            else triggers.Add(name);
        }

        public void ResetTrigger(string name) { triggers.Remove(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(playing?.state); }

        internal override void Tick(float deltaTime)
        {
            var clip = playing;
            if (clip == null || !enabled) return;
            float from = time;
            time += deltaTime;
            foreach (var (at, method) in clip.events) {
                if (at > from && at <= time && playing == clip) gameObject.Send(method);
            }
            if (playing == clip && time >= clip.length) playing = null;
        }
    }

    public class AsyncOperation
    {
        internal int sceneIndex, frames;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    // The host: the build list of scenes, each a method that creates that scene's objects, and the frame step.
    public static class Engine
    {
        public static readonly List<Action> scenes = new List<Action>();
        public static int scene { get; private set; }
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        internal static double time;
        internal static int frame;

        // The active objects of the loaded scene, parents before their children.
        public static IEnumerable<GameObject> Objects() { return roots.ToList().SelectMany(Tree); }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            if (!g.activeSelf) return Enumerable.Empty<GameObject>();
            return new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        static List<T> All<T>() { return Objects().SelectMany(g => g.components.OfType<T>()).ToList(); }

        // A GameObject kept out of the scene until Instantiate clones it in.
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static void LoadScene(int index)
        {
            // Objects of the old scene are only dropped: no OnDestroy is sent, unlike a Unity
            // scene unload.
            foreach (var g in roots) g.inScene = false;
            roots.Clear();
            destroys.Clear();
            loads.Clear();
            contacts.Clear();
            scene = index;
            scenes[index]();
        }

        public static void Step(float deltaTime, IEnumerable<KeyCode> held)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            foreach (var op in loads.ToList()) {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (++op.frames <= 3) continue;
                LoadScene(op.sceneIndex);
                op.isDone = true;
                break;
            }

            foreach (var b in All<MonoBehaviour>()) {
                if (b.enabled && !b.started && b.gameObject.activeInHierarchy) {
                    b.started = true;
                    // Only Start and Update are sent each frame; Awake, OnEnable, FixedUpdate and
                    // LateUpdate, which Unity also calls, never are.
                    b.Call("Start");
                }
            }
            // Bodies move at constant velocity with no gravity or drag, where a Unity Rigidbody
            // falls under gravity by default.
            foreach (var body in All<Rigidbody>()) body.transform.position += body.velocity * deltaTime;
            Contacts();
            foreach (var b in All<MonoBehaviour>()) {
                if (b.enabled && b.started && b.gameObject.activeInHierarchy) b.Call("Update");
            }
            foreach (var c in All<Component>()) {
                if (c.gameObject.activeInHierarchy) c.Tick(deltaTime);
            }
            foreach (var b in All<MonoBehaviour>()) {
                // Coroutines of an inactive object only pause and go on once it is active again,
                // where Unity stops an object's coroutines when it is deactivated.
                if (b.gameObject.activeInHierarchy) b.RunTimers();
            }
            foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToList()) {
                destroys.Remove(d);
                Remove(d.obj);
            }
        }

        static void Remove(Object obj)
        {
            if (obj is Component c) {
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)obj;
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            g.inScene = false;
            roots.Remove(g);
        }

        // Every two overlapping colliders, one of them a trigger, on objects of different roots.
        static void Contacts()
        {
            var colliders = All<Collider>().Where(c => c.enabled && !(c is CharacterController cc && !cc.detectCollisions)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed here, unlike Unity, where a trigger event needs a
                    // Rigidbody or CharacterController on one of the pair.
                    if ((a.isTrigger || b.isTrigger) && Root(a) != Root(b)
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius) {
                        now.Add(contacts.Contains((b, a)) ? (b, a) : (a, b));
                    }
                }
            }
            foreach (var (a, b) in now) Touch(a, b, contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var (a, b) in contacts) {
                if (!now.Contains((a, b))) Touch(a, b, "OnTriggerExit");
            }
            contacts = now;
        }

        static Transform Root(Collider c)
        {
            var t = c.transform;
            while (t.parentT != null) t = t.parentT;
            return t;
        }

        static void Touch(Collider a, Collider b, string message)
        {
            a.gameObject.Send(message, b);
            b.gameObject.Send(message, a);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load takes a few frames, its progress rising to 0.9; then the old scene goes and the new one
        // is built, in place of any other load still waiting.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Engine.loads.Add(operation);
            return operation;
        }
    }
}
