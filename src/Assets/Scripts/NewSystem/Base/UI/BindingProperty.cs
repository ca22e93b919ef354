using System;

namespace Assets.Scripts.NewSystem.Base.UI
{
    /// <summary>
    /// The same value as the view models' binding property; here Bind does not push the current
    /// value, and the returned action unbinds the handler.
    /// </summary>
    public class BindingProperty<T> : Assets.Scripts.Base.Services.UI.ViewModel.BindingProperty<T>
    {
        public new Action Bind(Action<T> handler)
        {
            base.Bind(handler);
            return () => UnBind(handler);
        }
    }
}
