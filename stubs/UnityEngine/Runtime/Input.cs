// Stand-in for UnityEngine.Input, Touch and TouchPhase (engine not rebuilt): keys, mouse and touches as the host sets them.
// The host sets the current state (SetKey, SetMouseButton, SetMousePosition, SetTouches) before a frame; the core calls
// EndFrame at the end of each frame, so GetKeyDown / GetMouseButtonDown are true for exactly the frame of the change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Input, there is no GetKeyUp, GetMouseButtonUp or GetAxis here, and no state
    /// changes on its own: it moves only when the host calls the setters and EndFrame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] previousButtons = new bool[3];
        private static Vector3 mouse;
        private static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !previousKeys.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return ButtonState(buttons, button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ButtonState(buttons, button) && !ButtonState(previousButtons, button);
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= currentTouches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return currentTouches[index];
        }

        // Host API.

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (button < 0 || button >= buttons.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(button), "Mouse buttons are 0, 1 and 2.");
            }
            buttons[button] = pressed;
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouse = position;
        }

        /// <summary>The touches of the coming frame, with their phases as the host decides them; none clears them.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        internal static void EndFrame()
        {
            previousKeys.Clear();
            previousKeys.UnionWith(keys);
            Array.Copy(buttons, previousButtons, buttons.Length);
        }

        internal static void ResetState()
        {
            keys.Clear();
            previousKeys.Clear();
            Array.Clear(buttons, 0, buttons.Length);
            Array.Clear(previousButtons, 0, previousButtons.Length);
            mouse = Vector3.zero;
            currentTouches = new Touch[0];
        }

        private static bool ButtonState(bool[] states, int button)
        {
            if (button < 0 || button >= states.Length)
            {
                throw new ArgumentException("Invalid mouse button index.");
            }
            return states[button];
        }
    }

    /// <summary>
    /// Unity's Touch also has tapCount, deltaTime, pressure, radius, type and more; this stub keeps
    /// only these four.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}
