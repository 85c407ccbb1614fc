// Stand-in for the Unity engine: objects, components and behaviours, not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;

        public static void Destroy (Object obj, float t = 0)
        {
            // Only a GameObject can be destroyed here, as a component gives an invalid cast,
            // unlike Unity, which removes the component.
            Engine.doomed.Add(((GameObject)obj, Time.time + t));
        }

        public static T Instantiate<T> (T original) where T : Object
        {
            var transform = (original as GameObject).transform;
            return (T)Instantiate(original, transform.position, transform.rotation);
        }

        public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<GameObject, GameObject>();
            var copy = Copy((GameObject)original, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in map.Values.SelectMany(part => part.components.Skip(1)))
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(component, Own(field.GetValue(component), map));
            Engine.Wake(copy);
            return copy;
        }

        // A reference into the copied object points at the copy's own part.
        static object Own (object value, Dictionary<GameObject, GameObject> map)
        {
            if (value is GameObject part && map.TryGetValue(part, out var copy))
                return copy;
            if (value is Component component && map.TryGetValue(component.gameObject, out copy))
                return copy.components[component.gameObject.components.IndexOf(component)];
            return value;
        }

        static GameObject Copy (GameObject original, Dictionary<GameObject, GameObject> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            copy.transform.local = original.transform.local;
            copy.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Skip(1))
                copy.Attach(component.Clone());
            foreach (var child in original.transform.children)
            {
                var part = Copy(child.gameObject, map).transform;
                part.parent = copy.transform;
                copy.transform.children.Add(part);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, destroyed, hidden;

        public GameObject (string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive (bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T> () where T : Component, new()
        {
            var component = new T();
            Attach(component);
            Engine.Wake(this);
            return component;
        }

        internal void Attach (Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public static GameObject[] FindGameObjectsWithTag (string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T> () => gameObject.GetComponent<T>();

        internal Component Clone () => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke (string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating (string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call { target = this, method = methodName, time = Time.time + time, repeat = repeatRate });
    }

    // A child's position is its parent's plus its own offset; rotation and scale are not inherited.
    public class Transform : Component
    {
        internal Vector3 local;
        public Transform parent { get; internal set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation;

        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        /// <summary>
        /// Adds to the Euler angles, unlike Unity, which turns the object about its own axes.
        /// </summary>
        public void Rotate (Vector3 eulers) => rotation.eulerAngles += eulers;

        public void Translate (Vector3 translation) => position += rotation * translation;

        public Transform GetChild (int index) => children[index];

        public void SetParent (Transform parent)
        {
            var at = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            position = at;
        }
    }
}
