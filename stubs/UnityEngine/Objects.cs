// Stand-in for the Unity engine (not the engine itself): its objects, components and transforms,
// with only what the game's scripts call and what the host (example/) needs to build a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Copies only the original's own components, each with a shallow member copy, and none of
        /// its children, whereas Unity clones the whole hierarchy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            PlayerLoop.Awaken();
            return clone as T;
        }

        /// <summary>
        /// Removes the object at once, whereas Unity destroys it only at the end of the current
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                GameObject.all.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
                g.transform.parent?.children.Remove(g.transform);
                g.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
            }
            if (obj is not null) obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            GameObject.all.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            all.Add(this);
        }

        /// <summary>
        /// Only sets the flag; Unity would also call OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null && child.gameObject.activeSelf) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                PlayerLoop.Call(b, methodName, value == null ? null : new[] { value });
        }

        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            return all.FirstOrDefault(g => g.activeInHierarchy && g.EndsWith(path));
        }

        private bool EndsWith(string[] path)
        {
            var t = transform;
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (!t || t.gameObject.name != path[i]) return false;
            return true;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(this, routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)PlayerLoop.Call(this, methodName));
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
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
            get => parent ? parent.position + parent.rotation * localPosition : localPosition;
            set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The argument is dropped and nothing reads the attribute, so AddComponent doesn't add the
        /// required components, as Unity does.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public class ExecuteInEditMode : Attribute { }
}
