using VSripting;
using UnityEngine;

[ToolScript]
public class TimeControll : MonoBehaviour
{
    /// <summary>
    /// Starts at 1 so that Resume without a prior Pause restores normal speed.
    /// </summary>
    private float prevTime = 1.0f;

    [ScriptMethod]
    public void Pause()
    {
        // The scale is saved before zeroing, so calling Pause twice saves 0 and Resume then leaves
        // time stopped.
        prevTime = Time.timeScale;
        Time.timeScale = 0.0f;
    }

    [ScriptMethod]
    public void Resume()
    {
        Time.timeScale = prevTime;
    }
}
