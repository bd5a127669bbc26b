// Stand-in for Unity's immediate-mode GUI: it draws nothing, but records each control of a frame with its
// text, its style's name and its rect on screen, and hands a click to the first button of the frame that holds it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class DrawnControl
    {
        public string Kind;
        public string Text;
        public string Style;
        public Rect Position;
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin ();
        public static List<DrawnControl> Controls = new List<DrawnControl> ();
        internal static Vector2? click;
        internal static Stack<Vector2> groups = new Stack<Vector2> ();

        /// <summary>
        /// Only shifts the controls that follow; a Unity group also clips them to its rect, but
        /// here controls outside the group are still recorded and can be clicked.
        /// </summary>
        public static void BeginGroup (Rect position)
        {
            groups.Push (new Vector2 (Offset ().x + position.x, Offset ().y + position.y));
        }

        public static void EndGroup ()
        {
            groups.Pop ();
        }

        public static void Box (Rect position, string text, GUIStyle style)
        {
            Draw ("Box", position, text, style);
        }

        public static void Label (Rect position, string text)
        {
            Draw ("Label", position, text, skin.label);
        }

        public static void Label (Rect position, string text, GUIStyle style)
        {
            Draw ("Label", position, text, style);
        }

        public static bool Button (Rect position, string text)
        {
            return Button (position, text, skin.button);
        }

        /// <summary>
        /// A stored click goes to the first button drawn this frame whose on-screen rect holds it,
        /// and it is then cleared; Unity buttons respond instead to mouse events delivered over
        /// separate OnGUI calls.
        /// </summary>
        public static bool Button (Rect position, string text, GUIStyle style)
        {
            Rect onScreen = Draw ("Button", position, text, style);
            if (click == null || !onScreen.Contains (click.Value))
                return false;
            click = null;
            return true;
        }

        private static Vector2 Offset ()
        {
            return groups.Count > 0 ? groups.Peek () : new Vector2 (0, 0);
        }

        private static Rect Draw (string kind, Rect position, string text, GUIStyle style)
        {
            Rect onScreen = new Rect (Offset ().x + position.x, Offset ().y + position.y, position.width, position.height);
            Controls.Add (new DrawnControl { Kind = kind, Text = text, Style = style.name, Position = onScreen });
            return onScreen;
        }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle label = new GUIStyle { name = "label" };
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState ();
        public bool wordWrap;
        public Vector2 contentOffset;
        public FontStyle fontStyle;

        public GUIStyle ()
        {
        }

        public GUIStyle (GUIStyle other)
        {
            name = other.name;
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            wordWrap = other.wordWrap;
            contentOffset = other.contentOffset;
            fontStyle = other.fontStyle;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperRight,
        MiddleCenter,
        MiddleRight,
        LowerCenter
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    /// <summary>
    /// Has no alpha, unlike Unity's Color, whose three-value constructor sets alpha to 1.
    /// </summary>
    public struct Color
    {
        public static readonly Color white = new Color (1, 1, 1);
        public static readonly Color black = new Color (0, 0, 0);
        public float r, g, b;

        public Color (float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect (float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 center
        {
            get { return new Vector2 (x + width / 2, y + height / 2); }
        }

        public bool Contains (Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2 (float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
