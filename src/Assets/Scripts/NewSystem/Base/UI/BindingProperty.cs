using System;

namespace Assets.Scripts.NewSystem.Base.UI
{
    /// <summary>
    /// A value that tells its bound handlers each time it is set, even to the same value.
    /// </summary>
    public class BindingProperty<T>
    {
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
        /// Does not push the current value; the returned action unbinds the handler.
        /// </summary>
        public Action Bind(Action<T> handler)
        {
            handlers += handler;
            return () => handlers -= handler;
        }
    }
}
