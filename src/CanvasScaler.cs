/*
 * Scales the UI by 2 on screens above 300 DPI, else by 1.
 */
using UnityEngine;

public class CanvasScaler : UnityEngine.UI.CanvasScaler
{
    protected override void Update()
    {
        base.Update();
        scaleFactor = Screen.dpi > 300 ? 2 : 1;

    }
}
