// Stand-in for Unity's cameras, materials, GL and immediate-mode GUI. Nothing is rendered: GL and
// GUI record what a frame draws (vertices with their colours, label texts) so a host can read it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking down +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.s_Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float HalfHeight { get { return orthographicSize; } }
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Camera rotation is ignored: the mapping is a plain orthographic one around the camera
        /// position, while Unity applies the camera's full transform.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            return new Vector3((p.x / HalfWidth + 1) * Screen.width / 2, (p.y / HalfHeight + 1) * Screen.height / 2, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x * 2 / Screen.width - 1) * HalfWidth,
                c.y + (position.y * 2 / Screen.height - 1) * HalfHeight, c.z + position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        /// <summary>
        /// The ray always points along +z, whatever the camera's rotation, unlike Unity, whose ray
        /// follows the camera's forward direction.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
        }
    }

    public class Material : Object
    {
        /// <summary>The pass last set for drawing, or -1.</summary>
        public static int activePass = -1;
        /// <summary>
        /// Always returns true and only records the pass, whereas Unity activates the pass for
        /// rendering and can return false.
        /// </summary>
        public bool SetPass(int pass) { activePass = pass; return true; }
    }

    public static class GL
    {
        public const int LINES = 1;

        public struct DrawnVertex
        {
            public Vector3 position;
            public UnityEngine.Color color;
            public int mode;
        }

        static UnityEngine.Color s_Color = UnityEngine.Color.white;
        static int s_Mode;

        /// <summary>Every vertex drawn this frame, in order.</summary>
        public static readonly List<DrawnVertex> drawn = new List<DrawnVertex>();

        public static void Begin(int mode) { s_Mode = mode; }
        public static void End() { }
        public static void Color(UnityEngine.Color c) { s_Color = c; }
        public static void Vertex(Vector3 v) { drawn.Add(new DrawnVertex { position = v, color = s_Color, mode = s_Mode }); }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        internal static readonly List<string> s_Labels = new List<string>();

        /// <summary>The label texts drawn by the last OnGUI pass.</summary>
        public static IReadOnlyList<string> labels { get { return s_Labels; } }

        public static void Label(Rect position, string text) { s_Labels.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { s_Labels.Add(text); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.s_Labels.Add(text); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject) { this.gameObject = gameObject; }
        public GameObject gameObject { get; private set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
