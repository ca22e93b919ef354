// Stand-in for UnityEngine.TextEditor (engine not rebuilt): a text with a selection, and the copy/paste of the system
// clipboard, which here is one string kept for the process.
namespace UnityEngine
{
    public class TextEditor
    {
        private static string _clipboard = "";

        private string _text = "";
        private int _cursorIndex;
        private int _selectIndex;

        /// <summary>When false, pasted line breaks become spaces.</summary>
        public bool multiline;

        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                _cursorIndex = System.Math.Min(_cursorIndex, _text.Length);
                _selectIndex = System.Math.Min(_selectIndex, _text.Length);
            }
        }

        public void SelectAll()
        {
            _selectIndex = 0;
            _cursorIndex = _text.Length;
        }

        /// <summary>Puts the selected text on the clipboard; with nothing selected the clipboard is left as it is.</summary>
        public void Copy()
        {
            if (_cursorIndex == _selectIndex)
                return;
            int start = System.Math.Min(_cursorIndex, _selectIndex);
            _clipboard = _text.Substring(start, System.Math.Abs(_cursorIndex - _selectIndex));
        }

        /// <summary>Replaces the selection (or inserts at the cursor) with the clipboard text; true if there was any.</summary>
        public bool Paste()
        {
            var pasted = _clipboard;
            if (string.IsNullOrEmpty(pasted))
                return false;
            if (!multiline)
                pasted = pasted.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            int start = System.Math.Min(_cursorIndex, _selectIndex);
            int end = System.Math.Max(_cursorIndex, _selectIndex);
            _text = _text.Substring(0, start) + pasted + _text.Substring(end);
            _cursorIndex = _selectIndex = start + pasted.Length;
            return true;
        }

        internal static void ResetState()
        {
            _clipboard = "";
        }
    }
}
