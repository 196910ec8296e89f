// Stand-in for the game engine (UnityEngine API, 4.x style): immediate-mode GUI, recorded as text lines in Host.GuiLines. No renderer, no device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIStyle
    {
        public bool wordWrap { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

        /// <summary>The style of that name, made on first use.</summary>
        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle style))
            {
                style = new GUIStyle();
                styles[styleName] = style;
            }
            return style;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin currentSkin = new GUISkin();

        public static GUISkin skin => currentSkin;

        internal static void ResetSkin()
        {
            currentSkin = new GUISkin();
        }

        /// <summary>Records "Window title", runs the window function, returns the rect unchanged.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Host.GuiLines.Add("Window " + text);
            if (func != null)
            {
                func(id);
            }
            return clientRect;
        }

        public static void Label(Rect position, string text)
        {
            Host.GuiLines.Add("Label " + text);
        }

        /// <summary>
        /// Records "Button text"; true on the frame the mouse button is released when both the
        /// press and the release point (top-left coordinates) lie inside the rect.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Host.GuiLines.Add("Button " + text);
            return Host.mouseReleasedThisFrame
                && position.Contains(Host.pressPointTopLeft)
                && position.Contains(Host.mouseTopLeft);
        }
    }
}
