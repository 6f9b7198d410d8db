// Stand-in for the Unity engine: the immediate-mode GUI records what each frame draws.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextAlignment { Left, Center, Right }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal.textColor = other.normal.textColor;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        /// <summary>One thing drawn: a box or button with its text, or a texture.</summary>
        public class Drawing
        {
            public Rect rect;
            public string text;
            public Texture texture;
            public bool button;
            public Color color;
        }

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        public static void Box(Rect position, string text) => Box(position, text, skin.box);

        /// <summary>
        /// The style is not applied and only the rectangle, text and GUI.color are recorded, unlike
        /// Unity, which draws with the style.
        /// </summary>
        public static void Box(Rect position, string text, GUIStyle style) =>
            Host.Drawn.Add(new Drawing { rect = position, text = text, color = color });

        public static void DrawTexture(Rect position, Texture image) =>
            Host.Drawn.Add(new Drawing { rect = position, texture = image, color = color });

        /// <summary>True when the left button goes down over the rectangle in this frame.</summary>
        internal static bool Clicked(Rect r)
        {
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    public static class GUILayout
    {
        const float RowHeight = 40;
        static Rect area;
        static float next;

        public static void BeginArea(Rect screenRect)
        {
            area = screenRect;
            next = screenRect.y;
        }

        public static void EndArea() { area = new Rect(0, 0, Screen.width, Screen.height); next = 0; }

        /// <summary>Buttons stack down the area, one row each.</summary>
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            // Every button takes a fixed 40-pixel row across the whole area, with style and
            // options ignored, unlike Unity, which sizes it by content and options.
            var r = new Rect(area.x, next, area.width, RowHeight);
            next += RowHeight;
            Host.Drawn.Add(new GUI.Drawing { rect = r, text = text, button = true, color = GUI.color });
            // The click counts on the frame the button goes down, where Unity's GUI buttons fire
            // on release.
            return GUI.Clicked(r);
        }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    public class Texture : Object { }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { }
}

namespace UnityEngine.Events
{
    public class UnityEvent { }
}
