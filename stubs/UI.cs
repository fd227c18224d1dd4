// Stand-in for the Unity engine: its UI, event system, navigation and scene management.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    // The host sets each graphic's rectangle on the screen.
    public class Graphic : MonoBehaviour
    {
        public Rect rect;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic { }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// The value is kept as given, while Unity clamps Slider.value to minValue and maxValue, 0
        /// to 1 by default.
        /// </summary>
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        void Awake() => current = this;
        public bool IsPointerOverGameObject() => Under(new Vector2(Input.mousePosition.x, Input.mousePosition.y)).Any();

        public void RaycastAll(PointerEventData data, List<RaycastResult> results) =>
            results.AddRange(Under(data.position).Select(g => new RaycastResult { gameObject = g.gameObject }));

        // Topmost, the last created, first.
        static IEnumerable<Graphic> Under(Vector2 p) => PlayerLoop.Live<Graphic>().Where(g => g.rect.Contains(p)).Reverse();
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.AI
{
    // No navigation mesh: the agent walks straight to its destination.
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed;
        Vector3? destination;
        public void SetDestination(Vector3 target) => destination = target;

        void Update()
        {
            if (destination == null) return;
            var d = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = d.magnitude <= step ? destination.Value : transform.position + d * (step / d.magnitude);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
