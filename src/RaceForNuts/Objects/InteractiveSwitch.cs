/*
 * A two-state switch that raises UnityEvents when its state changes. SetState is the single place
 * where state changes and events fire, in the order OnDown or OnUp, then OnStateChanged, then
 * StateOutput. UpdateState maps a pressed or released input onto the state according to mode. In
 * ManualOff mode, FixedUpdate counts a timer down and releases the switch when it runs out.
 */
using VSripting;
using UnityEngine;
using UnityEngine.Events;

namespace RaceForNuts.Objects
{
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool>
    {
    }

    public class InteractiveSwitch : MonoBehaviour
    {
        public ToggleMode mode;
        public bool state;

        [ScriptEvent]
        public UnityEvent OnDown;

        [ScriptEvent]
        public UnityEvent OnUp;

        [ScriptEvent]
        public UnityEvent OnStateChanged;

        [ScriptEvent]
        public BoolEvent StateOutput;

        private float upTimer;
        /// <summary>
        /// Zero or below disables the automatic release.
        /// </summary>
        public float upTimeout = -1f;

        [ScriptMethod]
        public void Toggle()
        {
            SetState(!state);
        }

        [ScriptMethod]
        public void ForceDown()
        {
            SetState(true);
        }

        [ScriptMethod]
        public void ForceUp()
        {
            SetState(false);
        }

        public void FixedUpdate()
        {
            // The countdown runs only while down, in ManualOff mode, with a positive timeout;
            // Time.deltaTime is the fixed step inside FixedUpdate.
            if (!state || mode != ToggleMode.ManualOff || upTimeout <= 0)
                return;
            upTimer -= Time.deltaTime;
            if (upTimer <= 0)
            {
                SetState(false);
            }
        }

        public void SetState(bool value)
        {
            // Setting the current value again changes nothing and raises no events.
            if (state == value)
                return;
            state = value;
            // Every change restarts the ManualOff countdown, so Toggle and ForceDown release too.
            upTimer = upTimeout;
            (state ? OnDown : OnUp).Invoke();
            OnStateChanged.Invoke();
            StateOutput.Invoke(state);
        }

        protected void UpdateState(bool down)
        {
            switch (mode)
            {
                // Normal mode follows the input directly.
                case ToggleMode.Normal:
                    if (state != down)
                    {
                        SetState(down);
                    }
                    break;
                // Toggle mode flips the state on each press and ignores releases.
                case ToggleMode.Toggle:
                    if (down)
                    {
                        SetState(!state);
                    }
                    break;
                // Each input, press or release, restarts the countdown. With upTimeout 2, the
                // switch goes up 2 s after the last press or release.
                case ToggleMode.ManualOff:
                    if (down)
                    {
                        SetState(true);
                    }
                    upTimer = upTimeout;
                    break;
                default:
                    break;
            }
        }
    }
}
