// Stand-in for UnityEngine.Events.UnityEvent (engine not rebuilt): a list of parameterless listeners;
// scene wiring and game code fill it with AddListener, Invoke calls them in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            // Listeners added or removed by a listener take effect from the next Invoke.
            foreach (var call in listeners.ToArray())
            {
                if (ListenerTarget.IsAlive(call))
                    call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                if (ListenerTarget.IsAlive(call))
                    call(arg0);
            }
        }
    }

    internal static class ListenerTarget
    {
        // As the engine does, a listener whose target is a destroyed engine object is skipped.
        public static bool IsAlive(Delegate call)
        {
            var target = call.Target as Object;
            return ReferenceEquals(target, null) || target;
        }
    }
}
