// Stand-in for the Unity engine: objects, components and transforms, and how they are cloned and destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects are ever removed: a component given here is later dropped from the list
        /// with no effect, while Unity removes the component itself.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => PlayerLoop.doomed.Add((obj, Time.time + t));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var g = Copy(original as GameObject, null, map);
            foreach (var p in map)
                if (p.Key is Component)
                    foreach (var f in p.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        f.SetValue(p.Value, Map(f.GetValue(p.Key), map));
            g.name = original.name + "(Clone)";
            g.transform.position = position;
            g.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>().ToList())
                if (c.gameObject.activeInHierarchy) c.Wake();
            return g as T;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            g.transform.SetParent(parent);
            g.SetActive(o.activeSelf);
            map[o] = g;
            foreach (var c in o.components)
                map[c] = c is Transform ? g.transform : g.Add(c.GetType());
            foreach (var t in o.transform.children)
                Copy(t.gameObject, g.transform, map);
            return g;
        }

        // Points into the original's hierarchy are moved to the clone's; a list gets a copy of its own.
        static object Map(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o && map.TryGetValue(o, out var c)) return c;
            // Arrays are returned as they are, so the clone shares them with the original, while
            // Unity's serialization gives the clone its own copy.
            if (!(v is IList list) || v is Array) return v;
            var copy = (IList)Activator.CreateInstance(v.GetType());
            foreach (var e in list) copy.Add(Map(e, map));
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)Add(typeof(Transform));
        }

        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes, while Unity also sends Awake to components first activated this
        /// way, and OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Add(type);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        internal Component Add(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Wake()
        {
            awoken = true;
            PlayerLoop.Send(this, "Awake");
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            PlayerLoop.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => PlayerLoop.routines.Remove(routine);
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float wake;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Local position and rotation are kept, so the world position moves with the new parent,
        /// while Unity's SetParent(parent) keeps the world position.
        /// </summary>
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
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

        public Vector3 eulerAngles => rotation.eulerAngles;
        public void Translate(Vector3 v) => Translate(v, this);
        public void Translate(Vector3 v, Transform relativeTo) => position += relativeTo.rotation * v;

        public void LookAt(Vector3 target)
        {
            var d = target - position;
            if (d.magnitude > 0)
                rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }
}
