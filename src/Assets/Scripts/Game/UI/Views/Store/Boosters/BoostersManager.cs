using System.Collections.Generic;
using Assets.Scripts.Game.UI.Views.Boosters;
using RaceForNuts;

namespace Assets.Scripts.Game.UI.Views.Store.Boosters
{
    /// <summary>
    /// Keeps the boosters chosen for the next level start. It lives on its own object that survives
    /// scene loads, so a choice made on the map or in the loss dialog reaches the level.
    /// </summary>
    public class BoostersManager : Singleton<BoostersManager>
    {
        public static BoostersManager Instance => instance;

        public BoostersUIView boostersUiView { get; set; }

        private readonly List<BoosterType> selectedBoosters = new List<BoosterType>();

        /// <summary>
        /// Selects the booster, or deselects it when it is selected. A booster with none left opens
        /// its purchase dialog instead and is selected once bought.
        /// </summary>
        public void SelectBooster(BoosterType type)
        {
            if (!selectedBoosters.Remove(type))
            {
                var booster = BoostersStore.Instance.GetBooster(type);
                if (booster.count <= 0)
                {
                    var store = Dialogs.Show<BoostersStoreUIView>();
                    store.Show();
                    store.UpdateView(booster);
                    store.OnBought = () => SelectBooster(type);
                    return;
                }
                selectedBoosters.Add(type);
            }
            GlobalEventBus.Send<BoostersUpdated>();
        }

        public bool IsSelected(BoosterType type)
        {
            return selectedBoosters.Contains(type);
        }

        public void ClearSelectedBoosters()
        {
            selectedBoosters.Clear();
        }

        /// <summary>
        /// At the level start: applies each selected booster, takes one of it from the stock and
        /// clears the selection, so a respawn does not apply it again.
        /// </summary>
        public void ApplySelectedBoosters()
        {
            if (selectedBoosters.Count == 0)
                return;
            // The actions keep the trap and objects they found on the last level; a new level
            // searches its own scene.
            BoostersActionsRepository.ResetBoostersDatasActions();
            foreach (var type in selectedBoosters)
            {
                var booster = BoostersStore.Instance.GetBooster(type);
                booster.ApplyBooster();
                booster.count--;
            }
            selectedBoosters.Clear();
            PersistentStorage.Save();
            GlobalEventBus.Send<BoostersUpdated>();
        }
    }
}
