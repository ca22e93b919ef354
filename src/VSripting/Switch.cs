/*
 * Holds an index into a list of UnityEvents and steps it with Next and Prev. The Clamp, Loop and
 * PingPong modes decide what happens past either end. Call invokes the event at the index, and
 * CallNext invokes it and then advances, so repeated calls walk through the outputs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace VSripting
{
    [ToolScript]
    public class Switch : MonoBehaviour
    {
        public Mode mode;

        public int current;

        [ScriptEvent]
        public List<UnityEvent> Output = new List<UnityEvent>();

        public enum Mode
        {
            Clamp, Loop, PingPong
        }

        [ScriptMethod]
        public void Set(int value)
        {
            // Stores the value as given; the modes are applied only by Next and Prev.
            current = value;
        }

        [ScriptMethod]
        public void Next()
        {
            current++;

            switch (mode)
            {
                // Stops at the last index: with 3 outputs, 2 stays 2.
                case Mode.Clamp:
                    if (current >= Output.Count)
                    {
                        current = Output.Count - 1;
                    }
                    break;
                // Wraps by subtracting the count: with 3 outputs, 2 goes to 0.
                case Mode.Loop:
                    if (current >= Output.Count)
                    {
                        current -= Output.Count;
                    }
                    break;
                case Mode.PingPong:
                    // PingPong only bounces on an exact hit of Count, e.g. 3 outputs: 2 -> 3 -> 1,
                    // and a single output stays at 0. It does not reverse direction, so repeated
                    // Next calls keep bouncing off the end.
                    if (current == Output.Count)
                    {
                        current = Mathf.Max(current - 2, 0);
                    }
                    break;
                default:
                    break;
            }
        }

        [ScriptMethod]
        public void Prev()
        {
            current--;

            switch (mode)
            {
                case Mode.Clamp:
                    if (current < 0)
                    {
                        current = 0;
                    }
                    break;
                case Mode.Loop:
                    // Wraps to the last index: with 3 outputs, 0 goes to 2.
                    if (current < 0)
                    {
                        current = Output.Count - 1;
                    }
                    break;
                case Mode.PingPong:
                    // Mirror of Next: stepping below zero bounces to 1, or stays at 0 with a single output.
                    if (current == -1)
                    {
                        current = Mathf.Min(current + 2, Output.Count - 1);
                    }
                    break;
                default:
                    break;
            }
        }

        [ScriptMethod]
        public void Call()
        {
            Output[current].Invoke();
        }

        [ScriptMethod]
        public void CallNext()
        {
            Output[current].Invoke();
            Next();
        }
    }
}
