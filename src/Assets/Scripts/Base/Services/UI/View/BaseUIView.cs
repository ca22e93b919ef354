using System;
using Assets.Scripts.Base.Services.UI.ViewModel;
using UnityEngine;

namespace Assets.Scripts.Base.Services.UI.View
{
    /// <summary>
    /// A screen bound to its view model. What the view collects in DisposeActions is released when
    /// the view is destroyed.
    /// </summary>
    public abstract class BaseUIView<TViewModel> : MonoBehaviour where TViewModel : BaseUIViewModel
    {
        protected TViewModel ViewModel { get; private set; }

        protected Action DisposeActions;

        public void Initialize(TViewModel viewModel)
        {
            ViewModel = viewModel;
            OnInitialize();
        }

        protected abstract void OnInitialize();

        protected abstract void OnDeinitialize();

        private void OnDestroy()
        {
            DisposeActions.SafeInvoke();
            DisposeActions = null;
            OnDeinitialize();
        }
    }
}
