// Stand-in for the Unity engine: time, input, physics, cameras and rendering, and the player loop that runs a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime;
    }

    public enum KeyCode { A, D, E, Q, S, W }

    // The host sets this state; buttonDown holds for one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool[] buttonDown = new bool[3], button = new bool[3];
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetMouseButtonDown(int b) => buttonDown[b];
        public static bool GetMouseButton(int b) => button[b];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public static class LayerMask
    {
        public static string[] names = new string[32];
        /// <summary>
        /// An unknown name adds 1 &lt;&lt; -1, the sign bit, and a repeated name counts twice,
        /// while Unity's GetMask skips unknown names and ORs the bits.
        /// </summary>
        public static int GetMask(params string[] layers) => layers.Sum(n => 1 << Array.IndexOf(names, n));
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            // A collider that holds the ray's origin is hit at distance 0, while Unity's Raycast
            // misses colliders the ray starts inside.
            foreach (var c in PlayerLoop.Live<Collider>())
                if ((layerMask & 1 << c.gameObject.layer) != 0 && c.bounds.IntersectRay(ray, out float d) && d < maxDistance)
                {
                    maxDistance = d;
                    hit.collider = c;
                }
            return hit.collider;
        }
    }

    // Colliders are axis-aligned boxes.
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Bounds bounds => new Bounds(transform.position, Size);
        protected abstract Vector3 Size { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Size => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 Size => Vector3.one * (2 * radius);
    }

    public class Renderer : Component
    {
        public Vector3 size = Vector3.one;
        public Material material { get; set; } = new Material();
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class Material
    {
        public Color color = Color.white;
    }

    // Orthographic: a screen point's ray starts beside the camera and runs along its forward.
    public class Camera : Component
    {
        public static Camera current;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
        public float orthographicSize = 5;

        public Ray ScreenPointToRay(Vector3 p)
        {
            float k = orthographicSize * 2 / Screen.height;
            var r = transform.rotation;
            return new Ray(transform.position + r * new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, 0), r * Vector3.forward);
        }
    }

    public class Animator : Component
    {
        public List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public static class PlayerLoop
    {
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(Object, float)> doomed = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Collider hover;
        static int frame;

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var c in Live<Component>().Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            var colliders = Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            // Any pair with a trigger reports, with no Rigidbody needed as Unity requires, and
            // OnTriggerStay is never sent.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].bounds.Intersects(colliders[j].bounds))
                        now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Except(touching)) Touch("OnTriggerEnter", a, b);
            foreach (var (a, b) in touching.Except(now))
                if (a && b) Touch("OnTriggerExit", a, b);
            touching = now;

            var cam = Camera.main;
            var over = Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, float.MaxValue, -1) ? hit.collider : null;
            if (over != hover)
            {
                if (hover) Send(hover.gameObject, "OnMouseExit");
                if (over) Send(over.gameObject, "OnMouseEnter");
                hover = over;
            }

            // LateUpdate and FixedUpdate are never sent, nor any mouse message but Enter and Exit,
            // while Unity calls all of them.
            foreach (var c in Live<Component>().Where(c => c.started)) Send(c, "Update");
            // Coroutines go on while their owner is inactive, while Unity stops them when the
            // GameObject is deactivated.
            foreach (var r in routines.ToList())
                if (!r.owner) routines.Remove(r);
                else if (r.frame < frame && r.wake <= Time.time) Step(r);

            Camera.current = cam;
            foreach (var r in Live<Renderer>()) Send(r.gameObject, "OnWillRenderObject");
            Camera.current = null;
            foreach (var d in doomed.ToList())
                if (d.Item2 <= Time.time)
                {
                    doomed.Remove(d);
                    if (d.Item1 is GameObject g) Kill(g);
                }
            Array.Clear(Input.buttonDown);
        }

        // Destroys the whole scene, as unloading it does.
        public static void Clear()
        {
            foreach (var g in GameObject.all.ToList()) Kill(g);
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            hover = null;
        }

        internal static List<T> Live<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Step(Coroutine r)
        {
            routines.Remove(r);
            if (!r.routine.MoveNext()) return;
            r.frame = frame;
            r.wake = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        static void Kill(GameObject g)
        {
            if (!g) return;
            foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
            foreach (var c in g.components)
            {
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            g.transform.SetParent(null);
            GameObject.all.Remove(g);
        }

        static void Touch(string message, Collider a, Collider b)
        {
            Send(a.gameObject, message, b);
            Send(b.gameObject, message, a);
        }

        static void Send(GameObject g, string message, params object[] args)
        {
            if (g.activeInHierarchy)
                foreach (var c in g.components.ToList()) Send(c, message, args);
        }

        // Only the first method of that name, from the runtime type down to its bases, is called.
        internal static void Send(Component c, string message, params object[] args)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (m == null) continue;
                // An exception from a message stops the whole frame, while Unity logs it and
                // carries on with the next script.
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length > 0 ? args : null, null);
                return;
            }
        }
    }
}
