// Stand-in for Unity's immediate GUI (not the engine): GUILayout draws nothing; it lists what it shows and answers the host's clicks.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
        /// <summary>
        /// This copies only the normal text colour, while Unity's copy constructor copies every
        /// property of the style.
        /// </summary>
        public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; }

        // Unity finds the skin's style of that name; here a style only carries the name.
        public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
    }

    public sealed class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { Engine.GuiDraw("Button", text); return Engine.GuiClicked(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (Engine.GuiClicked(text)) value = !value;
            Engine.GuiDraw("Toggle", text + (value ? " [x]" : " [ ]"));
            return value;
        }
        public static string TextField(string text, params GUILayoutOption[] options) { text = Engine.GuiTypedOr(text); Engine.GuiDraw("TextField", text); return text; }
        public static void Label(string text, params GUILayoutOption[] options) { Engine.GuiDraw("Label", text); }
        public static void Box(string text, params GUILayoutOption[] options) { Engine.GuiDraw("Box", text); }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// The width or height is dropped because the option carries nothing, unlike Unity, where
        /// it sizes the layout element.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
