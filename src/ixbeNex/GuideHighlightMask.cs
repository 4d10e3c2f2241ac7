/*
 * Draws a full-rect overlay with a rectangular hole over the clip RectTransform, and once a clip
 * is set, blocks pointer events everywhere outside that hole. setClip picks the clip and asks for
 * a rebuild. While mNeedUpdate is set, Update marks the graphic dirty each frame so OnPopulateMesh
 * follows a scaling or moving clip, and a successful rebuild clears the flag. Without a clip, or
 * before Start has found the scene object named Canvas, the mesh is a transparent quad.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ixbeNex
{
    public class GuideHighlightMask : Image,ICanvasRaycastFilter
    {
        RectTransform mrectclip;
        Canvas canvas;
        bool mNeedUpdate;
        // Use this for initialization
        void Start()
        {
            canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        public void setClip(RectTransform rectclip,bool update = true)
        {
            // With update true, rebuilds repeat every frame until one succeeds; with false, the
            // graphic is dirtied once. SetAllDirty only schedules the rebuild, so the later
            // assignment is still seen when the mesh is built.
            if (update)
            {
                mrectclip = rectclip;
                mNeedUpdate = true;
                SetAllDirty();
            }
            else
            {
                SetAllDirty();
                mrectclip = rectclip;
            }
        }

        public void setUpdateClip()
        {
            mNeedUpdate = true;
        }
        // Update is called once per frame
        void Update()
        {
            if (mNeedUpdate)
            {
                SetAllDirty();
            }
        }


        /// <summary>
        /// Returning false makes the event system skip this graphic at that point: inside the hole,
        /// clicks reach what lies beneath, and with no clip the overlay blocks nothing.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (mrectclip != null)
            {
                return !RectTransformUtility.RectangleContainsScreenPoint(mrectclip, sp, eventCamera);
            }
            return false;
        }


        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Color color = this.color;
            // Fallback mesh: one quad over the whole rect with alpha 0, so nothing shows.
            if (mrectclip == null || canvas == null)
            {
                color.a = 0;
                vh.Clear();

                vh.AddVert(new Vector3(-rectTransform.rect.width / 2, rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(rectTransform.rect.width / 2, rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(rectTransform.rect.width / 2, -rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(-rectTransform.rect.width / 2, -rectTransform.rect.height / 2), color, Vector2.zero);


                vh.AddTriangle(0, 1, 2);
                vh.AddTriangle(2, 3, 0);
                return;
            }

            Vector2 pos; Vector2 pos2;


            // pos2 is the overlay's centre and pos the hole's centre, both in canvas-local space;
            // every vertex below is offset from one of them.
            bool bl = RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, rectTransform.position, canvas.worldCamera, out pos2);

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, mrectclip.position, canvas.worldCamera, out pos))
            {
                vh.Clear();

                // The hole's size is the clip rect times its localScale: a 20x20 clip at scale (5,
                // 2.5) cuts a 100x50 hole.
                float scalex = mrectclip.localScale.x;
                float scaley = mrectclip.localScale.y;

                // Twelve vertices form four bands: 0-3 run from the overlay's top edge to the
                // hole's top, 3-6 cover the left side beside the hole, 6-9 run from the hole's
                // bottom to the overlay's bottom edge, and 10, 2, 7, 11 cover the right side,
                // leaving the hole undrawn.
                vh.AddVert(new Vector3(pos2.x - rectTransform.rect.width / 2, pos2.y + rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x + rectTransform.rect.width / 2, pos2.y + rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x + rectTransform.rect.width / 2, pos.y + scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x - rectTransform.rect.width / 2, pos.y + scaley * mrectclip.rect.height / 2), color, Vector2.zero);


                vh.AddVert(new Vector3(pos.x - scalex * mrectclip.rect.width / 2, pos.y + scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos.x - scalex * mrectclip.rect.width / 2, pos.y - scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x - rectTransform.rect.width / 2, pos.y - scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x + rectTransform.rect.width / 2, pos.y - scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x + rectTransform.rect.width / 2, pos2.y - rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos2.x - rectTransform.rect.width / 2, pos2.y - rectTransform.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos.x + scalex * mrectclip.rect.width / 2, pos.y + scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddVert(new Vector3(pos.x + scalex * mrectclip.rect.width / 2, pos.y - scaley * mrectclip.rect.height / 2), color, Vector2.zero);

                vh.AddTriangle(0, 1, 2);
                vh.AddTriangle(2, 3, 0);

                vh.AddTriangle(3, 4, 5);
                vh.AddTriangle(5, 6, 3);

                vh.AddTriangle(6, 7, 8);
                vh.AddTriangle(8, 9, 6);

                vh.AddTriangle(10, 2, 7);
                vh.AddTriangle(7, 11, 10);

                // Cleared only here, so while the clip point can't be mapped, Update keeps
                // dirtying the graphic.
                mNeedUpdate = false;
            }
        }
    }
}
