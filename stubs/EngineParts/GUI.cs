// Stand-in for UnityEngine immediate-mode GUI (GUI, GUILayout, GUIContent, GUIUtility); nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);
        public static Color contentColor { get; set; } = Color.white;
        public static void DragWindow(Rect position) { }
    }

    public class GUILayoutOption { }

    public class GUIContent
    {
        public GUIContent(string text, string tooltip) { }
    }

    public class GUILayout
    {
        // The window's contents are laid out (the function runs) but nothing is shown or clicked.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            func(id);
            return screenRect;
        }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text) { }
        public static bool Button(GUIContent content) => false;
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => value;
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
    }

    public class GUIUtility
    {
        /// <summary>
        /// A plain string here, not the system clipboard that Unity reads and writes.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }
}
