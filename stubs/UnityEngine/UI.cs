// Stand-in for the Unity engine's UI, event system and events (not the engine itself), with only
// the members that are called.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Active, enabled graphics with raycastTarget under the point, topmost (drawn
        /// later) first; each rect is centred on its summed anchoredPositions, sized by sizeDelta.</summary>
        public void Raycast(EventSystems.PointerEventData eventData, List<EventSystems.RaycastResult> resultAppendList)
        {
            var hits = new List<EventSystems.RaycastResult>();
            Collect(transform, eventData.position, hits);
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        static void Collect(Transform t, Vector2 p, List<EventSystems.RaycastResult> hits)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            Graphic g = t.GetComponent<Graphic>();
            if (g != null && g.enabled && g.raycastTarget && t is RectTransform r
                && Mathf.Abs(p.x - r.position.x) <= r.sizeDelta.x / 2 && Mathf.Abs(p.y - r.position.y) <= r.sizeDelta.y / 2)
            {
                hits.Add(new EventSystems.RaycastResult { gameObject = t.gameObject });
            }
            t.children.ForEach(c => Collect(c, p, hits));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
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

    /// <summary>When a touch ends, OnPointerClick on the click handlers of the topmost graphic
    /// there (through the GraphicRaycaster beside it).</summary>
    public class EventSystem : MonoBehaviour
    {
        void Update()
        {
            if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Ended)
            {
                return;
            }
            var data = new PointerEventData(this) { position = Input.GetTouch(0).position };
            var hits = new List<RaycastResult>();
            GetComponent<GraphicRaycaster>().Raycast(data, hits);
            foreach (IPointerClickHandler h in hits.Take(1).SelectMany(h => h.gameObject.components.OfType<IPointerClickHandler>()))
            {
                h.OnPointerClick(data);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) => calls.ToList().ForEach(c => c(arg0));
    }
}
