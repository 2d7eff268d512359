// Stand-in for the Unity engine: objects, components, the transform tree and coroutines.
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

        /// <summary>
        /// Copies the tree with its components' fields; fields pointing into it point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<object, object>();
            var copy = CopyTree(original, copies);
            foreach (var pair in copies)
            {
                for (var type = pair.Key.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsInitOnly)
                            continue;
                        var value = field.GetValue(pair.Key);
                        // Every writable field is copied, private ones without SerializeField too,
                        // where Unity copies only serialized fields; the copy also keeps the name,
                        // where Unity adds (Clone).
                        field.SetValue(pair.Value, value != null && copies.TryGetValue(value, out var mapped) ? mapped : value);
                    }
                }
            }
            copy.transform.parent = parent;
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Takes a GameObject out of the scene after t seconds of game time.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            Engine.destroys.Add((obj as GameObject, t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
            => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false)
            => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>
        /// This object and all below it, depth first; inactive ones only when asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Tree(transform, includeInactive).SelectMany(o => o.components).OfType<T>().ToArray();

        private static IEnumerable<GameObject> Tree(Transform root, bool includeInactive)
            => includeInactive || root.gameObject.activeInHierarchy
                ? root.children.SelectMany(child => Tree(child, includeInactive)).Prepend(root.gameObject)
                : Enumerable.Empty<GameObject>();
    }

    /// <summary>
    /// Position only: no rotation or scale. Setting the parent keeps the local position.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        private Transform parentTransform;
        public Vector3 localPosition;

        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position; this one keeps localPosition, so the
            // object takes the same offset from its new parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new();

        /// <summary>
        /// Runs the routine at once up to its first yield, as Unity does.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            if (!coroutine.Step(0))
                coroutines.Remove(coroutine);
        }

        public void StopCoroutine(IEnumerator routine) => coroutines.RemoveAll(c => c.routine == routine);
    }

    /// <summary>
    /// A running routine with the routines it yielded, nested.
    /// </summary>
    public class Coroutine
    {
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> running = new();
        private float wait;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
            running.Push(routine);
        }

        /// <summary>
        /// Advances after deltaTime of game time; false once the routine has ended.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            if ((wait -= deltaTime) > 0)
                return true;
            while (running.Count > 0)
            {
                var top = running.Peek();
                if (!top.MoveNext())
                    running.Pop();
                else if (top.Current is IEnumerator nested)
                    running.Push(nested);
                else
                {
                    wait = (top.Current as WaitForSeconds)?.seconds ?? 0;
                    return true;
                }
            }
            return false;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute
    {
    }
}
