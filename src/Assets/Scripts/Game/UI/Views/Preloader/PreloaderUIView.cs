/*
 * A view bound to PreloaderViewModel that holds a serialized progress bar image and counter text;
 * both lifecycle hooks are empty, so nothing here changes them.
 */
using Assets.Scripts.Base.Services.UI.View;
using Assets.Scripts.Game.UI.ViewModels.Preloader;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Preloader
{
    public class PreloaderUIView : BaseUIView<PreloaderViewModel>
    {
        [SerializeField]
        private Image _progressBar;
        [SerializeField]
        private Text _progressCounter;
       
        protected override void OnDeinitialize()
        {
        }

        protected override void OnInitialize()
        {
        }
    }
}
