/*
 * A component for the scripting tools that raises OnTap on a mouse click or a new touch while
 * enabled. Enable and Disable switch Update on and off.
 */
using VSripting;
using UnityEngine;
using UnityEngine.Events;

[ToolScript]
public class TapEventHandler : MonoBehaviour
{
    [ScriptEvent]
    public UnityEvent OnTap;

    [ScriptMethod]
    public void Enable()
    {
        enabled = true;
    }

    [ScriptMethod]
    public void Disable()
    {
        enabled = false;
    }

    void Update()
    {
        // && binds before ||, so the touch branch needs more than one touch, with the first one
        // just beginning; the mouse branch needs only a left-button press this frame.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 1 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            OnTap.Invoke();
        }
    }
}
