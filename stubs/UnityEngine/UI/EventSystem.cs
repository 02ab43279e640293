// Stand-in for Unity's EventSystem, event data and handler interfaces (UnityEngine.EventSystems): UI raycasts over RectTransform screen rectangles and a mouse input module fed from Input.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        const float DragThreshold = 10f;
        static readonly List<RaycastResult> s_Hits = new List<RaycastResult>();
        GameObject m_CurrentSelected;
        PointerEventData m_Mouse;

        public static EventSystem current
        {
            get
            {
                foreach (EventSystem es in FindObjectsOfType<EventSystem>())
                    if (es.isActiveAndEnabled) return es;
                return null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            m_CurrentSelected = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData p = new PointerEventData(this);
            p.pointerId = pointerId;
            p.position = Input.mousePosition;
            RaycastAll(p, s_Hits);
            return s_Hits.Count > 0;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<KeyValuePair<List<int>, GameObject>> hits = new List<KeyValuePair<List<int>, GameObject>>();
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                RectTransform rt = g.rectTransform;
                if (!g.isActiveAndEnabled || !g.raycastTarget || rt == null || !rt.GetScreenRect().Contains(eventData.position) || Blocked(rt)) continue;
                hits.Add(new KeyValuePair<List<int>, GameObject>(HierarchyKey(rt), g.gameObject));
            }
            hits.Sort((a, b) => CompareKeys(b.Key, a.Key));
            foreach (KeyValuePair<List<int>, GameObject> h in hits) raycastResults.Add(new RaycastResult { gameObject = h.Value });
        }

        static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup cg in t.GetComponents<CanvasGroup>())
                    if (cg.enabled && !cg.blocksRaycasts) return true;
            return false;
        }

        static List<int> HierarchyKey(Transform t)
        {
            List<int> key = new List<int>();
            for (; t.parent != null; t = t.parent) key.Insert(0, t.GetSiblingIndex());
            key.Insert(0, t.gameObject.GetInstanceID());
            return key;
        }

        static int CompareKeys(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        protected virtual void Update()
        {
            if (current != this) return;
            Vector2 pos = Input.mousePosition;
            if (m_Mouse == null)
            {
                m_Mouse = new PointerEventData(this);
                m_Mouse.pointerId = -1;
                m_Mouse.position = pos;
            }
            PointerEventData p = m_Mouse;
            p.delta = pos - p.position;
            p.position = pos;
            RaycastAll(p, s_Hits);
            GameObject over = s_Hits.Count > 0 ? s_Hits[0].gameObject : null;
            if (Input.GetMouseButtonDown(0)) Press(p, over);
            if (Input.GetMouseButtonUp(0)) Release(p, over);
            Hover(p, over);
            if (p.pointerDrag != null && p.delta.sqrMagnitude > 0f) Drag(p);
        }

        void Press(PointerEventData p, GameObject over)
        {
            p.pressPosition = p.position;
            p.eligibleForClick = true;
            p.dragging = false;
            if (Handler<Selectable>(over) != m_CurrentSelected) SetSelectedGameObject(null, p);
            GameObject pressed = Handler<IPointerDownHandler>(over);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(p));
            p.pointerPress = pressed != null ? pressed : Handler<IPointerClickHandler>(over);
            p.pointerDrag = Handler<IDragHandler>(over);
        }

        void Release(PointerEventData p, GameObject over)
        {
            Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
            GameObject click = Handler<IPointerClickHandler>(over);
            if (p.pointerPress != null && p.pointerPress == click && p.eligibleForClick) Execute<IPointerClickHandler>(click, h => h.OnPointerClick(p));
            else if (p.pointerDrag != null && p.dragging) Execute<IDropHandler>(Handler<IDropHandler>(over), h => h.OnDrop(p));
            if (p.pointerDrag != null && p.dragging) Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            p.eligibleForClick = false;
            p.dragging = false;
            p.pointerPress = null;
            p.pointerDrag = null;
        }

        void Drag(PointerEventData p)
        {
            if (!p.dragging && (p.position - p.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Execute<IBeginDragHandler>(p.pointerDrag, h => h.OnBeginDrag(p));
                p.dragging = true;
            }
            if (!p.dragging) return;
            if (p.pointerPress != p.pointerDrag)
            {
                Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
                p.eligibleForClick = false;
                p.pointerPress = null;
            }
            Execute<IDragHandler>(p.pointerDrag, h => h.OnDrag(p));
        }

        void Hover(PointerEventData p, GameObject over)
        {
            if (p.pointerEnter == over) return;
            Transform common = null;
            for (Transform a = p.pointerEnter != null ? p.pointerEnter.transform : null; a != null && common == null; a = a.parent)
                for (Transform b = over != null ? over.transform : null; b != null; b = b.parent)
                    if (a == b)
                    {
                        common = a;
                        break;
                    }
            for (Transform t = p.pointerEnter != null ? p.pointerEnter.transform : null; t != null && t != common; t = t.parent)
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(p));
            p.pointerEnter = over;
            for (Transform t = over != null ? over.transform : null; t != null && t != common; t = t.parent)
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(p));
        }

        static bool Valid(object handler)
        {
            Behaviour b = handler as Behaviour;
            return b == null ? handler as Component != null : b.isActiveAndEnabled;
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (T h in t.GetComponents<T>())
                    if (Valid(h)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (T h in go.GetComponents<T>())
                if (Valid(h)) call(h);
        }
    }
}
