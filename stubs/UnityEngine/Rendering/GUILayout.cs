// Stand-in for UnityEngine.GUILayout and GUILayoutOption (engine not rebuilt): the immediate-mode GUI is drawn in
// OnGUI, which the frame loop sends after LateUpdate; nothing is laid out, and a button is clicked only when the host
// clicks its text (Click) for that frame. What the buttons and text areas drew in the last frame is kept (Drawn) for the
// host's screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        private static readonly List<string> clicks = new List<string>();
        private static readonly List<string> drawing = new List<string>();

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        /// <summary>True once for a button whose text the host clicked this frame.</summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            drawing.Add("[" + text + "]");
            return clicks.Remove(text);
        }

        /// <summary>The text unchanged: nothing types into an immediate-mode text area.</summary>
        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            drawing.Add(text);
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

        // Host API.

        /// <summary>A tap on the immediate-mode button with this text, seen by the OnGUI of the next frame.</summary>
        public static void Click(string text)
        {
            clicks.Add(text);
        }

        /// <summary>How many of the last frame's clicks no button took.</summary>
        public static int Missed { get; private set; }

        /// <summary>The buttons (as [text]) and text areas that the last frame's OnGUI drew, in order.</summary>
        internal static string[] Drawn { get; private set; } = new string[0];

        /// <summary>A click that no button took during the frame's OnGUI is lost.</summary>
        internal static void EndFrame()
        {
            Missed = clicks.Count;
            clicks.Clear();
            Drawn = drawing.ToArray();
            drawing.Clear();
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
