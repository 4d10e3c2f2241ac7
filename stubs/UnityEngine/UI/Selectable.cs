// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button (onClick on a click), ColorBlock and ScrollRect
// (dragging moves its content inside its own rect and reports the normalized position).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds only the normal colour; Unity's ColorBlock also has highlighted, pressed and disabled
    /// colours, a multiplier and a fade time.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
        Image targetGraphic;
        public Image image => targetGraphic ?? (targetGraphic = GetComponent<Image>());

        // a press on a control stops at the control (nothing behind it sees the press)
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button fires here; Unity's Button answers only the left button and also
            // requires the control to be interactable.
            if (IsActive()) onClick.Invoke();
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        RectTransform m_Content;

        // the inspector's Viewport/Content; a placeholder scroll view gets one
        public RectTransform content
        {
            get
            {
                if (m_Content == null && gameObject.isPlaceholder) m_Content = transform.Find("Viewport/Content").GetComponent<RectTransform>();
                return m_Content;
            }
            set => m_Content = value;
        }
        RectTransform View => (RectTransform)transform;

        // content bounds in the view's space, grown about the content pivot when smaller than the view
        void Bounds(out Rect view, out Vector2 min, out Vector2 max)
        {
            view = View.rect;
            Rect c = content.rect;
            min = View.InverseTransformPoint(content.TransformPoint(c.min));
            max = View.InverseTransformPoint(content.TransformPoint(c.max));
            Grow(ref min.x, ref max.x, view.width, content.pivot.x);
            Grow(ref min.y, ref max.y, view.height, content.pivot.y);
        }
        static void Grow(ref float min, ref float max, float viewSize, float pivot)
        {
            float excess = viewSize - (max - min);
            if (excess > 0) { min -= excess * pivot; max += excess * (1 - pivot); }
        }
        static float Normalized(float min, float max, float vmin, float vmax)
        {
            float range = (max - min) - (vmax - vmin);
            return range > 0 ? (vmin - min) / range : (vmin > min ? 1 : 0);
        }
        static float Offset(float min, float max, float vmin, float vmax) => min > vmin ? vmin - min : max < vmax ? vmax - max : 0;

        public Vector2 normalizedPosition
        {
            get
            {
                Rect view; Vector2 min, max;
                Bounds(out view, out min, out max);
                return new Vector2(Normalized(min.x, max.x, view.xMin, view.xMax), Normalized(min.y, max.y, view.yMin, view.yMax));
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            Vector2 d = eventData.delta;
            if (!horizontal) d.x = 0;
            if (!vertical) d.y = 0;
            // Content follows the drag delta directly, with no inertia or elastic overshoot as in
            // Unity's default movement.
            content.anchoredPosition += d;
            // clamped movement: the content keeps covering the view
            Rect view; Vector2 min, max;
            Bounds(out view, out min, out max);
            Vector2 off = new Vector2(horizontal ? Offset(min.x, max.x, view.xMin, view.xMax) : 0, vertical ? Offset(min.y, max.y, view.yMin, view.yMax) : 0);
            content.anchoredPosition += off;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
