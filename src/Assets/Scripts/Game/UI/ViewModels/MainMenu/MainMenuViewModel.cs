/*
 * Main menu view model that mirrors the shared resource values (gold, nuts, health and level) into
 * its own binding properties for the menu UI.
 */
using Assets.Scripts.Base.Services.UI.ViewModel;
using RaceForNuts;
using UnityEngine;

namespace Assets.Scripts.Game.UI.ViewModels.MainMenu
{
    public class MainMenuViewModel : BaseUIViewModel
    {
        /// <summary>
        /// Built during type initialization, so DataBase.instance must be ready when this class is
        /// first used.
        /// </summary>
        public static MainMenuViewModel instance = new MainMenuViewModel();

        public Assets.Scripts.NewSystem.Base.UI.BindingProperty<Health> Energy = new Assets.Scripts.NewSystem.Base.UI.BindingProperty<Health>();
        public Assets.Scripts.NewSystem.Base.UI.BindingProperty<int> Nuts = new Assets.Scripts.NewSystem.Base.UI.BindingProperty<int>();
        public Assets.Scripts.NewSystem.Base.UI.BindingProperty<int> Money = new Assets.Scripts.NewSystem.Base.UI.BindingProperty<int>();
        public Assets.Scripts.NewSystem.Base.UI.BindingProperty<int> CurrentLevel = new Assets.Scripts.NewSystem.Base.UI.BindingProperty<int>();

        public MainMenuViewModel()
        {
            SyncResources();
            Visible.Value = true;
        }

        /// <summary>
        /// Searches the scene on every read; nothing is cached.
        /// </summary>
        private UIController _controller
        {
            get { return Object.FindObjectOfType<UIController>(); }
        }

        /// <summary>
        /// Each resource gets a callback that copies its value into the matching property, and
        /// invoking what Bind returns runs that copy immediately. DebugConsole calls this method
        /// again after editing resources so the menu shows the new values.
        /// </summary>
        public void SyncResources()
        {
            ResourcesData dataBaseResourcesData = DataBase.instance.ResourcesData;
            dataBaseResourcesData.Gold.Bind(i => Money.Value = i).Invoke();
            dataBaseResourcesData.Nuts.Bind(i => Nuts.Value = i).Invoke();
            dataBaseResourcesData.Health.Bind(i => Energy.Value = i).Invoke();
            dataBaseResourcesData.Level.Bind(i => CurrentLevel.Value = i).Invoke();
        }

        public void Start()
        {
        }

        public void OpenStore()
        {
        }

        public void OpenKnowleedgeBase()
        {

        }

        public void ShowSettings()
        {
        }

        public void HowToPlay()
        {
        }
    }
}
