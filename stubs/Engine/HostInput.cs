// Stand-in for the Unity engine: the host's input helpers (taps, drags, 2D contacts) delivered as Unity does.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        static PointerEventData Pointer() => new PointerEventData();

        // A tap: pointer down, up, click.
        public static void Click(GameObject go)
        {
            PointerEventData e = Pointer();
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
        }

        // Pointer down only (held until Release).
        public static void Press(GameObject go) => ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerDownHandler);
        public static void Release(GameObject go) => ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerUpHandler);

        // Moves the pointer to screenPos, then the drag handlers.
        public static void Drag(GameObject go, Vector2 screenPos)
        {
            Input.mousePosition = new Vector3(screenPos.x, screenPos.y, 0);
            ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.dragHandler);
        }

        public static void EndDrag(GameObject go) => ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.endDragHandler);

        // A 2D contact starting (enter) or ending, sent to both objects as Unity's physics does.
        public static void Contact(GameObject a, GameObject b, bool enter)
        {
            string m = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
            a.SendMessage(m, new Collision2D());
            b.SendMessage(m, new Collision2D());
        }
    }
}
