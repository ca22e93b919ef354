/*
 * Copies text to, and reads text from, the system clipboard through one shared TextEditor that is
 * created lazily.
 */
using UnityEngine;

public static class ClipboardUtil{
    private static TextEditor t_editor = null;

    public static void CopyToBuffer(string text){
        // Empty text returns early and leaves the clipboard as it was.
        if (text == string.Empty){
            return;
        }

        if (t_editor == null){
            t_editor = new TextEditor();
        }

        t_editor.text = text;
        t_editor.SelectAll();
        t_editor.Copy();
    }

    public static string PasteFromBufer(){
        if (t_editor == null){
            t_editor = new TextEditor();
        }

        t_editor.multiline = true;
        // Clearing the text first means SelectAll then Paste replaces all of it with the clipboard
        // contents.
        t_editor.text = string.Empty;
        t_editor.SelectAll();
        t_editor.Paste();
        return t_editor.text;
    }
}
