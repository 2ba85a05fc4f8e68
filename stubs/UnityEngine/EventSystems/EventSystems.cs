// Stand-in for UnityEngine.EventSystems: the event data, the pointer and drag handler interfaces, EventTrigger and
// ExecuteEvents, which calls the handlers on an object. Nothing raycasts: the host (play/, tests) names the object
// that a pointer press or drag reaches with EventSystem.Click and EventSystem.Drag (unless a CanvasGroup above it
// blocks raycasts).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class PhysicsRaycaster : MonoBehaviour { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);

        /// <summary>Calls the handler on each active and enabled component of target that implements T; false when none did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            if (target == null || !target.activeInHierarchy) return false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { functor(handler, eventData); } catch (Exception e) { Debug.LogException(e); }
                handled = true;
            }
            return handled;
        }

        /// <summary>Runs Execute on root, then on its parents, up to the first that handles the event; answers that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        /// <summary>Nothing is drawn, so no raycast finds UI under the pointer: input reaches the world, as through a
        /// transparent screen; the host delivers UI clicks to their objects directly.</summary>
        public bool IsPointerOverGameObject() => false;

        /// <summary>The stand-in's pointer (not a Unity member): a press and release on target (or the first of its
        /// parents that handles them), at its position, as a tap that Unity's raycast found there.</summary>
        public static void Click(GameObject target)
        {
            if (!GroupsAllow(target.transform, g => g.blocksRaycasts)) return;
            Vector2 at = target.transform.position;
            var data = new PointerEventData(null) { position = at, pressPosition = at };
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>The stand-in's pointer (not a Unity member): a drag on target through the given screen points.</summary>
        public static void Drag(GameObject target, params Vector2[] points)
        {
            if (!GroupsAllow(target.transform, g => g.blocksRaycasts)) return;
            var data = new PointerEventData(null) { position = points[0], pressPosition = points[0] };
            GameObject dragged = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler) ?? target;
            for (int i = 1; i < points.Length; i++)
            {
                data.delta = points[i] - data.position;
                data.position = points[i];
                ExecuteEvents.ExecuteHierarchy(dragged, data, ExecuteEvents.dragHandler);
            }
            data.delta = Vector2.zero;
            ExecuteEvents.ExecuteHierarchy(dragged, data, ExecuteEvents.endDragHandler);
        }

        /// <summary>False when an enabled CanvasGroup on t or above it (up to one that ignores its parents) refuses.</summary>
        internal static bool GroupsAllow(Transform t, Func<CanvasGroup, bool> allows)
        {
            for (; t != null; t = t.parent)
            {
                bool last = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!allows(g)) return false;
                    last |= g.ignoreParentGroups;
                }
                if (last) break;
            }
            return true;
        }
    }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, BeginDrag = 13, EndDrag = 14 }

    /// <summary>Calls the entries whose eventID matches each pointer or drag event that reaches its object.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        void Raise(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Raise(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Raise(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Raise(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Raise(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Raise(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Raise(EventTriggerType.EndDrag, eventData); }
    }
}
