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
        // The scale is saved before zeroing; a second Pause keeps the scale saved by the first.
        if (Time.timeScale > 0) prevTime = Time.timeScale;
        Time.timeScale = 0.0f;
    }

    [ScriptMethod]
    public void Resume()
    {
        Time.timeScale = prevTime;
    }
}
