// Stand-in for the Unity engine: pointer events (UnityEngine.EventSystems) and Input.mousePosition.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Carries nothing in this stub, unlike Unity, whose PointerEventData holds position, button
    /// and more.
    /// </summary>
    public class PointerEventData { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, PointerEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(d);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(d);

        // Calls functor on every component of target implementing T (none when target is not active in
        // the hierarchy); as in Unity, a handler's exception is logged.
        public static void Execute<T>(GameObject target, PointerEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return;
            var handlers = target.GetComponents<Component>().Where(c => c is T).ToList();
            foreach (Component c in handlers)
            {
                if (c == null) continue; // destroyed by an earlier handler
                try { functor((T)(object)c, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>
        /// Settable in this stub; in Unity mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }
}
