using System;
using UnityEngine;

namespace Assets.Scripts.Base.Services.UI.ViewModel
{
    /// <summary>
    /// A value that tells its bound handlers each time it is set. Only the value is serialised.
    /// </summary>
    [Serializable]
    public class BindingProperty<T>
    {
        [SerializeField]
        private T value;

        private Action<T> handlers;

        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                handlers.SafeInvoke(value);
            }
        }

        /// <summary>
        /// Keeps the handler for later changes and returns an action that hands it the current
        /// value.
        /// </summary>
        public Action Bind(Action<T> handler)
        {
            handlers += handler;
            return () => handler(value);
        }

        public void UnBind(Action<T> handler)
        {
            handlers -= handler;
        }

        public static implicit operator T(BindingProperty<T> property)
        {
            return property.value;
        }
    }
}
