// Stand-in for UnityEngine.GUILayout and GUILayoutOption (engine not rebuilt): the immediate-mode GUI is only drawn in
// OnGUI, which never runs here; nothing is laid out and no button is ever clicked.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        /// <summary>False: nothing clicks an immediate-mode button.</summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        /// <summary>The text unchanged: nothing types into an immediate-mode text area.</summary>
        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static GUILayoutOption ExpandHeight(bool expand)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand);
        }

        public static GUILayoutOption MinHeight(float minHeight)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, minHeight);
        }
    }

    public sealed class GUILayoutOption
    {
        internal enum Kind
        {
            ExpandHeight,
            MinHeight
        }

        internal readonly Kind kind;
        internal readonly object value;

        internal GUILayoutOption(Kind kind, object value)
        {
            this.kind = kind;
            this.value = value;
        }
    }
}
