// Stand-in for Unity's UI layout types in UnityEngine: RectTransform (rect from sizeDelta, anchors and pivot; anchored
// at the parent's centre unless told), Canvas (a root canvas covers the screen, screen-space overlay: world units are
// screen pixels), RectTransformUtility, TextAnchor and ICanvasRaycastFilter.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100), piv = new Vector2(0.5f, 0.5f), aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Rect rect
        {
            get
            {
                Vector2 s = Canvas.IsRoot(this) ? new Vector2(Screen.width, Screen.height) : size;
                // stretched between its anchors: the parent's size there plus sizeDelta
                if (aMin != aMax && parentT is RectTransform p) { Rect r = p.rect; s += new Vector2(r.width * (aMax.x - aMin.x), r.height * (aMax.y - aMin.y)); }
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }
        // the anchor point: in the parent's rect, between the anchors as the pivot lies in this rect
        Vector2 AnchorPoint
        {
            get
            {
                if (!(parentT is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                return new Vector2(r.x + r.width * (aMin.x + (aMax.x - aMin.x) * piv.x), r.y + r.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set { Vector2 a = AnchorPoint; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        // a canvas with no canvas above it; it covers the screen, its centre at the screen's centre
        internal static bool IsRoot(Transform t)
        {
            if (!Has(t)) return false;
            for (Transform p = t.parentT; p != null; p = p.parentT) if (Has(p)) return false;
            return true;
        }
        static bool Has(Transform t) { foreach (Component c in t.gameObject.components) if (c is Canvas) return true; return false; }
        internal static Transform RootOf(Transform t)
        {
            Transform r = null;
            for (; t != null; t = t.parentT) if (Has(t)) r = t;
            return r;
        }
        // the canvas drives its root transform: placed at the screen's centre, unscaled
        internal static void Drive(Transform root)
        {
            if (root == null) return;
            root.position = new Vector3(Screen.width / 2f, Screen.height / 2f, root.position.z);
            root.rotation = Quaternion.identity;
            root.localScale = Vector3.one;
        }
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class RectTransformUtility
    {
        // screen point -> world: through the camera for a camera canvas, else screen pixels are world units
        static Vector3 ToWorld(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Canvas.Drive(Canvas.RootOf(rect));
            if (cam == null) return new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            Vector3 w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            return new Vector3(w.x, w.y, rect.position.z);
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ToWorld(rect, screenPoint, cam));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 p;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p);
            return rect.rect.Contains(p);
        }
    }
}
