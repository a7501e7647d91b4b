// Stand-in for the engine's immediate-mode debug GUI and the cursor. OnGUI is never called here, so
// nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public enum TextAnchor { UpperRight = 2 }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
