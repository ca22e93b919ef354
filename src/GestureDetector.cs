using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the touches (and the mouse, when EmulateTouches is on) every frame and reports gestures.
/// Only presses that begin inside the screen area count. A press reports Tap as it begins, or
/// SecondaryHoldDown when another press is already held; HoldDown once it has been held for the
/// threshold time without swiping; Up, Down, Left or Right each time it moves a swipe length; and
/// HoldUp when the last held press is released.
/// </summary>
public class GestureDetector : IDisposable
{
    public enum GestureType
    {
        Tap,
        HoldDown,
        HoldUp,
        SecondaryHoldDown,
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Lets the left mouse button act as a touch.
    /// </summary>
    public static bool EmulateTouches = Application.isEditor;

    /// <summary>
    /// Set by drags on world objects: the next update starts no press and turns the held ones into
    /// plain holds, so the drag is not also read as a gesture. Reset by that update.
    /// </summary>
    public static bool disableUpdateOnce;

    /// <summary>
    /// The mouse takes the pointer id the engine gives it.
    /// </summary>
    private const int MouseId = -1;

    /// <summary>
    /// A swipe is a move of a tenth of the shorter screen side.
    /// </summary>
    private const float SwipeLength = 0.1f;

    public event Action<GestureType> GestureDetected;

    private class Press
    {
        public Vector2 origin;
        public float startTime;
        public bool swiped;
        public bool held;
    }

    private readonly Rect? screenArea;
    private readonly float threshold;
    private readonly Dictionary<int, Press> presses = new Dictionary<int, Press>();

    public GestureDetector(Rect? screenArea, float threshold)
    {
        this.screenArea = screenArea;
        this.threshold = threshold;

        var events = Singleton<UnityEvents>.instance;
        UnityEvents.OnUpdate += Update;
    }

    public void Dispose()
    {
        UnityEvents.OnUpdate -= Update;
        presses.Clear();
    }

    private void Update(float time)
    {
        bool skip = disableUpdateOnce;
        disableUpdateOnce = false;

        for (int i = 0; i < Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);
            Track(touch.fingerId, touch.phase, touch.position, skip);
        }

        if (EmulateTouches)
        {
            if (Input.GetMouseButtonDown(0))
                Track(MouseId, TouchPhase.Began, Input.mousePosition, skip);
            else if (Input.GetMouseButton(0))
                Track(MouseId, TouchPhase.Moved, Input.mousePosition, skip);
            else if (presses.ContainsKey(MouseId))
                Track(MouseId, TouchPhase.Ended, Input.mousePosition, skip);
        }
    }

    private void Track(int id, TouchPhase phase, Vector2 position, bool skip)
    {
        Press press;
        presses.TryGetValue(id, out press);

        switch (phase)
        {
            case TouchPhase.Began:
                if (skip || (screenArea.HasValue && !screenArea.Value.Contains(position)))
                    return;

                bool secondary = presses.Count > 0 && press == null;
                presses[id] = new Press { origin = position, startTime = Time.unscaledTime };
                Send(secondary ? GestureType.SecondaryHoldDown : GestureType.Tap);
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                if (press == null)
                    return;

                if (skip)
                {
                    // A dragged press stays a hold: no swipe and no HoldDown come from it.
                    press.origin = position;
                    press.swiped = press.held = true;
                    return;
                }

                var move = position - press.origin;
                if (move.magnitude >= Mathf.Min(Screen.width, Screen.height) * SwipeLength)
                {
                    press.origin = position;
                    press.swiped = true;

                    if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
                        Send(move.x > 0 ? GestureType.Right : GestureType.Left);
                    else
                        Send(move.y > 0 ? GestureType.Up : GestureType.Down);
                }
                else if (!press.swiped && !press.held && Time.unscaledTime - press.startTime >= threshold)
                {
                    press.held = true;
                    Send(GestureType.HoldDown);
                }
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                if (press == null)
                    return;

                presses.Remove(id);
                if (presses.Count == 0)
                    Send(GestureType.HoldUp);
                break;
        }
    }

    private void Send(GestureType type)
    {
        GestureDetected.SafeInvoke(type);
    }
}
