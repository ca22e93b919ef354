/*
 * Holds gameplay tuning values and raises Changed whenever the editor validates an edit. A
 * context-menu command overwrites playerSettings with JSON read from the clipboard.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class GameplaySettings : ScriptableObject
{
    public PlayerSettings playerSettings;
    public Vector2 gravity;
    public ControlsMode playerControl;
    public bool FixedCamera;
    public float TimeScale = 0.8f;

    public Action<GameplaySettings> Changed;

    [ContextMenu("Paste Settings")]
    void PasteSettings()
    {
        var textEditor = new TextEditor() { text = string.Empty };
        // TextEditor.Paste fills its text from the system clipboard.
        textEditor.Paste();
        JsonUtility.FromJsonOverwrite(textEditor.text, playerSettings);
    }

    private void OnValidate()
    {
        Changed?.Invoke(this);
    }
}
