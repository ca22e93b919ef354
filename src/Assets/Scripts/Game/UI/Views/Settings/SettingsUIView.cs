/*
 * A settings dialog holding four tabs (settings, news, communities and more games) and a close
 * button. Awake wires these itself by calling OnInitialize, Show selects a tab by index and Close
 * dismisses the dialog.
 */
using Assets.Scripts.Base.Services.UI.View;
using Assets.Scripts.Game.UI.ViewModels.Settings;
using Assets.Scripts.Game.UI.Views.KnowledgeBase;
using Assets.Scripts.Game.UI.Views.Settings.More;
using Assets.Scripts.NewSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public class SettingsUIView : BaseUIView<SettingsViewModel>
    {
        [SerializeField]
        private Settings     _settings;
        [SerializeField]
        private Communities  _communities;
        [SerializeField]
        private MoreGames    _moreGames;
        [SerializeField]
        private News         _news;

        [SerializeField]
        private Button       _close;
        [SerializeField]
        private TabGroup     tabs;
        protected override void OnDeinitialize()
        {
        }

        protected override void OnInitialize()
        {
            _close.onClick.AddListener(Close);
            // The tabs are handed over in this order; the main menu's OpenSettings calls Show(0).
            tabs.SetStates(_settings, _news, _communities, _moreGames);
        }

        void Awake()
        {
            // OnInitialize is called here directly, so the button and tabs are set up as soon as
            // the object wakes.
            OnInitialize();
        }

        public void Close()
        {
            Dialogs.Close(this);
        }

        public void Show(int tab)
        {
            tabs.SetTab(tab);
        }
    }
}
