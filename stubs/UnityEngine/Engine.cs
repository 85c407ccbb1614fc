// Stand-in for the Unity engine: the host's part that Unity's player does. It loads scenes from
// builders, runs frames and sends the scripts their messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1 / 60f;

        internal class Call
        {
            public MonoBehaviour target;
            public string method;
            public float time, repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<(GameObject go, float time)> doomed = new List<(GameObject, float)>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>();
        internal static int scene, next = -1;
        static bool loading;
        static Action[] scenes;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Objects => objects;
        public static IEnumerable<KeyValuePair<string, object>> Prefs => PlayerPrefs.data;

        // Each builder makes one scene's objects, as its scene file would; its index is the build index.
        public static void Boot (params Action[] builders)
        {
            scenes = builders;
            PlayerPrefs.data.Clear();
            Social.boards.Clear();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            keysPressed.Clear();
            Load(0);
        }

        // A prefab is no scene object: never updated or found, and kept across loads.
        public static GameObject Prefab (GameObject go)
        {
            objects.Remove(go);
            go.prefab = true;
            foreach (var child in go.transform.children)
                Prefab(child.gameObject);
            return go;
        }

        public static void Press (KeyCode key) => keysPressed.Add(key);

        public static void Frame ()
        {
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            (keysDown, keysPressed) = (keysPressed, keysDown);
            Begin();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once per frame with that frame's step, unlike Unity, which runs
                // it on its own fixed timestep, zero or more times a frame.
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Broadcast("Update");
            foreach (var call in invokes.Where(c => c.time <= Time.time).ToList())
            {
                if (call.repeat > 0)
                    call.time += call.repeat;
                else
                    invokes.Remove(call);
                Send(call.target, call.method);
            }
            var view = Camera.main;
            if (view != null)
            {
                var z = view.transform.position.z;
                // Any active object behind the main camera's z counts as unseen, unlike Unity,
                // which sends OnBecameInvisible only to objects with a renderer once no camera
                // renders them.
                foreach (var go in objects.Where(o => !o.hidden && o.activeInHierarchy && o.transform.position.z < z).ToList())
                {
                    go.hidden = true;
                    Send(go, "OnBecameInvisible");
                }
            }
            foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(d);
                Remove(d.go);
            }
            keysDown.Clear();
            if (next >= 0)
                Load(next);
        }

        static void Load (int index)
        {
            foreach (var go in objects)
                go.destroyed = true;
            objects.Clear();
            invokes.Clear();
            doomed.Clear();
            Physics.Clear();
            scene = index;
            next = -1;
            loading = true;
            scenes[index]();
            loading = false;
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList())
                Wake(go);
            Begin();
        }

        // Start runs before the behaviour's first Update, and a loaded scene's before any input.
        static void Begin ()
        {
            foreach (var b in Active<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        static void Remove (GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                Remove(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
            invokes.RemoveAll(c => c.target.gameObject == go);
            go.transform.parent?.children.Remove(go.transform);
        }

        // Awake runs once, when an object first becomes active in the scene.
        internal static void Wake (GameObject go)
        {
            if (loading || go.prefab || go.destroyed || !go.activeInHierarchy)
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var child in go.transform.children.ToList())
                Wake(child.gameObject);
        }

        internal static List<T> Active<T> () =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static void Broadcast (string message)
        {
            foreach (var b in Active<MonoBehaviour>().Where(b => b.started))
                if (b.gameObject.activeInHierarchy)
                    Send(b, message);
        }

        internal static void Send (GameObject go, string message, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, args);
        }

        // Messages are found by name, private ones too.
        static void Send (MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // DoNotWrapExceptions lets a script's exception escape and end the frame, unlike
            // Unity, which logs it and goes on with the other scripts.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }
}
