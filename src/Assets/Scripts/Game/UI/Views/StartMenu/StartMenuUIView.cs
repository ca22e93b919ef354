/*
 * Start-menu view that builds its own StartmenuViewModel on Awake and sends the start and
 * social-connect button clicks to that model's StartGame and SocialConnect methods.
 */
using Assets.Scripts.Base.Services.UI.View;
using Assets.Scripts.Game.UI.ViewModels.StartMenu;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.StartMenu
{
    public class StartMenuUIView : BaseUIView<StartmenuViewModel>
    {
        [SerializeField]
        private Button _startButton;
        [SerializeField]
        private Button _socialConnectButton;

        private void Awake()
        {
            Initialize(new StartmenuViewModel());
        }

        protected override void OnInitialize()
        {
            // The lambdas read ViewModel when the click happens, so they call whichever model is
            // current at that moment.
            _startButton.onClick.AddListener(() => { ViewModel.StartGame(); });
            _socialConnectButton.onClick.AddListener(() => { ViewModel.SocialConnect(); });
        }

        protected override void OnDeinitialize()
        {
        }
    }
}
