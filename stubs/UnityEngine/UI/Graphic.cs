// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Text, Image, VertexHelper and DefaultControls.
// Nothing is drawn: a dirty graphic rebuilds its mesh once a frame (the canvas update), text sizes are estimated.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        static readonly List<Graphic> dirty = new List<Graphic>();
        static Graphic() { Engine.AfterCoroutines += CanvasUpdate; }

        Color m_Color = Color.white;
        Material m_Material;
        public bool raycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        /// <summary>
        /// A material never set stays null here, where Unity's getter falls back to the default UI
        /// material.
        /// </summary>
        public virtual Material material { get => m_Material; set => m_Material = value; }
        // Unity's RequireComponent(RectTransform): the plain Transform gives way to a RectTransform
        public RectTransform rectTransform => transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform));

        protected override void OnEnable() => SetAllDirty();
        public virtual void SetAllDirty() { if (!dirty.Contains(this)) dirty.Add(this); }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, Vector2.zero);
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, Vector2.up);
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, Vector2.one);
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, Vector2.right);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // once a frame: root canvases cover the screen, dirty graphics rebuild their meshes
        static void CanvasUpdate()
        {
            foreach (GameObject root in Engine.RootObjects()) DriveCanvases(root.transform);
            Graphic[] list = dirty.ToArray();
            dirty.Clear();
            foreach (Graphic g in list)
                if (g.IsActive()) g.OnPopulateMesh(new VertexHelper());
        }
        static void DriveCanvases(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (Canvas.IsRoot(t)) { Canvas.Drive(t); return; }
            foreach (Transform c in t.children) DriveCanvases(c);
        }
    }

    /// <summary>
    /// Carries no masking or culling, which Unity's MaskableGraphic adds.
    /// </summary>
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

        // estimated: half the font size per narrow character, the full size per wide (CJK) one, one font size a line
        public float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    float lw = 0;
                    foreach (char ch in line) lw += ch < 0x2E80 ? fontSize * 0.5f : fontSize;
                    w = Mathf.Max(w, lw);
                }
                return w;
            }
        }
        public float preferredHeight => m_Text.Split('\n').Length * fontSize;
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize() { if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.bounds.size * 100; } // 100 pixels per unit
    }

    public class VertexHelper
    {
        readonly List<Vector3> positions = new List<Vector3>();
        readonly List<Color32> colors = new List<Color32>();
        readonly List<Vector2> uvs = new List<Vector2>();
        readonly List<int> indices = new List<int>();
        public void Clear() { positions.Clear(); colors.Clear(); uvs.Clear(); indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { positions.Add(position); colors.Add(color); uvs.Add(uv0); }
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
    }

    public static class DefaultControls
    {
        public struct Resources { }

        static GameObject Element(string name) => new GameObject(name, typeof(RectTransform));
        public static GameObject CreateImage(Resources resources)
        {
            GameObject go = Element("Image");
            go.AddComponent<Image>();
            return go;
        }
        public static GameObject CreateText(Resources resources)
        {
            GameObject go = Element("Text");
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 30);
            Text t = go.AddComponent<Text>();
            t.text = "New Text";
            t.color = new Color(50f / 255, 50f / 255, 50f / 255, 1);
            return go;
        }
    }
}
