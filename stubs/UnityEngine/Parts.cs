// Stand-in for the Unity engine: physics, camera, sound, saved settings, the leaderboard service,
// UI and scenes. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal float Reach => this is SphereCollider sphere ? sphere.radius : 0;

        internal bool Meets (Vector3 center, float radius) =>
            Vector3.Distance(transform.position, center) <= radius + Reach;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity, angularVelocity;

        public void AddForce (Vector3 force) => velocity += force * Time.deltaTime;
        public void AddTorque (Vector3 torque) => angularVelocity += torque * Time.deltaTime;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere (Vector3 position, float radius) =>
            Engine.Active<Collider>().Where(c => c.Meets(position, radius)).ToArray();

        // Bodies move by their velocity; a trigger meeting another collider tells both objects once.
        internal static void Step ()
        {
            foreach (var body in Engine.Active<Rigidbody>())
            {
                if (body.useGravity)
                    body.velocity += new Vector3(0, -9.81f * Time.deltaTime, 0);
                body.transform.position += body.velocity * Time.deltaTime;
                body.transform.Rotate(body.angularVelocity * (Time.deltaTime * 180 / MathF.PI));
            }
            var colliders = Engine.Active<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Meets(colliders[j].transform.position, colliders[j].Reach))
                        now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                Engine.Send(a.gameObject, "OnTriggerEnter", b);
                Engine.Send(b.gameObject, "OnTriggerEnter", a);
            }
            touching = now;
        }

        internal static void Clear () => touching.Clear();
    }

    public class Camera : Component
    {
        public float orthographicSize = 5, aspect = 1;

        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public float volume = 1;

        public void PlayOneShot (AudioClip clip) { }
    }

    public class Animation : Component
    {
        /// <summary>
        /// Always true, unlike Unity, which gives false when no clip has that name.
        /// </summary>
        public bool Play (string animation) => true;
    }

    // Kept in memory; a missing key gives 0.
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> data = new SortedDictionary<string, object>();

        public static int GetInt (string key) => data.TryGetValue(key, out var value) && value is int i ? i : 0;
        public static void SetInt (string key, int value) => data[key] = value;
        public static float GetFloat (string key) => data.TryGetValue(key, out var value) && value is float f ? f : 0;
        public static void SetFloat (string key, float value) => data[key] = value;
        public static bool HasKey (string key) => data.ContainsKey(key);
    }

    // Stand-in for the sign-in and leaderboard service: every board's scores are kept in memory.
    public static class Social
    {
        internal static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore (long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board))
                boards[board] = new List<long>();
            boards[board].Add(score);
            callback(true);
        }

        public static void ShowLeaderboardUI ()
        {
            foreach (var board in boards)
                Console.WriteLine($"Leaderboard {board.Key}: {string.Join(", ", board.Value.OrderByDescending(s => s))}");
        }
    }

    public class LocalUser
    {
        public void Authenticate (Action<bool> callback) => callback(true);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        /// <summary>
        /// The value is not clamped, unlike Unity, whose slider keeps it between its minimum and
        /// maximum.
        /// </summary>
        public float value;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click runs the listeners only while the button is interactable.
        public void Click ()
        {
            if (interactable)
                onClick.Invoke();
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener (Action call) => listeners.Add(call);
            public void Invoke () => listeners.ForEach(call => call());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene (int sceneBuildIndex) => Engine.next = sceneBuildIndex;
        public static Scene GetActiveScene () => new Scene { buildIndex = Engine.scene };
    }
}
