// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems): the components the scripts
// use. A Graphic rebuilds its mesh in the frame loop when dirty, a Text making one quad of six
// stream vertices per character, and hands it to the object's BaseMeshEffects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> m_Stream = new List<UIVertex>();

        public void Clear() { m_Stream.Clear(); }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(m_Stream); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { m_Stream.AddRange(verts); }
    }

    public abstract class Graphic : UIBehaviour
    {
        bool m_VerticesDirty = true;
        readonly List<UIVertex> m_Mesh = new List<UIVertex>();

        /// <summary>
        /// Setting the colour does not mark the mesh dirty here, while Unity's setter calls
        /// SetVerticesDirty, so a new colour shows only after another change.
        /// </summary>
        public virtual Color color { get; set; } = Color.white;

        /// <summary>The triangle stream of the last rebuild, after the mesh effects.</summary>
        public IReadOnlyList<UIVertex> mesh { get { return m_Mesh; } }

        public virtual void SetVerticesDirty() { m_VerticesDirty = true; }

        internal void RebuildIfDirty()
        {
            if (!m_VerticesDirty) return;
            m_VerticesDirty = false;
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(vh);
            vh.GetUIVertexStream(m_Mesh);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value; SetVerticesDirty(); } }
        /// <summary>
        /// A new font size does not mark the mesh dirty in this stub, unlike Unity's Text, whose
        /// setter calls SetVerticesDirty.
        /// </summary>
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        /// <summary>Each character, the line break included, is a quad fontSize/2 wide and fontSize
        /// high; lines are placed by the alignment.</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Quad sizes come from fontSize alone with no font at all, whereas Unity lays text out
            // from the font's glyph metrics.
            List<UIVertex> verts = new List<UIVertex>();
            float w = fontSize / 2f, h = fontSize;
            string[] lines = (text ?? string.Empty).Split('\n');
            float factor = alignment.ToString().EndsWith("Center") ? 0.5f : alignment.ToString().EndsWith("Right") ? 1f : 0f;
            for (int l = 0; l < lines.Length; l++)
            {
                int count = lines[l].Length + (l < lines.Length - 1 ? 1 : 0);
                float x0 = -lines[l].Length * w * factor, y0 = -l * h;
                for (int c = 0; c < count; c++)
                {
                    float x = x0 + c * w;
                    foreach (Vector2 p in new[] { new Vector2(x, y0 - h), new Vector2(x, y0), new Vector2(x + w, y0),
                        new Vector2(x + w, y0), new Vector2(x + w, y0 - h), new Vector2(x, y0 - h) })
                        verts.Add(new UIVertex { position = p, color = color });
                }
            }
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    public class Image : MaskableGraphic { }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float m_Value;
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        /// <summary>Opens the list: a child "Dropdown List", as Unity makes it.</summary>
        public void Show()
        {
            if (transform.Find("Dropdown List") != null) return;
            new GameObject("Dropdown List").transform.SetParent(transform);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
    }
}
