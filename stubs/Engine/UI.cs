// Stand-in for Unity UI: Text, Image, Button, TextGenerator, UnityEvent, Canvas, Camera, RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction c in calls.ToArray()) c();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
        [SerializeField] protected Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Text : MonoBehaviour
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] protected int m_FontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        /// <summary>
        /// Only the extents and font size are filled in here, while Unity's
        /// Text.GetGenerationSettings also carries its font, alignment, line spacing and the other
        /// text options.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { generationExtents = extents, fontSize = fontSize };
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick => m_OnClick;

        /// <summary>
        /// Invokes onClick on any click, unlike Unity's Button, which reacts only to the left
        /// button and only when it is active and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public struct TextGenerationSettings
    {
        public Vector2 generationExtents;
        public int fontSize;
    }

    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        // Lines of fontSize*1.2 in the height, characters of fontSize*0.6 in the width (a smaller font fits
        // more); a font size of 0 or less counts as fitting everything, so shrink loops end.
        public bool Populate(string str, TextGenerationSettings settings)
        {
            int len = str?.Length ?? 0, size = settings.fontSize;
            Vector2 e = settings.generationExtents;
            long fit = size <= 0 ? len
                : (long)Math.Floor(e.y / (size * 1.2f)) * (long)Math.Floor(e.x / (size * 0.6f));
            characterCountVisible = (int)Math.Clamp(fit, 0, len);
            return true;
        }
    }
}

namespace UnityEngine
{
    public class Camera : Component { }

    public class Canvas : Component
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // Stand-in rule: the local point is the screen point less the rect's world position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}
