/*
 * A scene-wide booster catalog reached through the static Instance set in Awake. Awake maps each
 * BoosterType to its action in BoostersActionsRepository, indexes BoostersDatas by type and
 * attaches the matching action to each data's ApplyBooster. BuyBooster charges gold, increases the
 * stored count, saves, and refreshes the booster view and the main-menu resources.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.ViewModels.MainMenu;
using Assets.Scripts.Game.UI.Views.Boosters;
using RaceForNuts;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.Store.Boosters
{
    public class BoostersStore : MonoBehaviour
    {
        
        public Dictionary<BoosterType, BoosterData> BoosterDatasDictionary = new Dictionary<BoosterType, BoosterData>();
        public BoostersUIView boostersUiView;
        public static BoostersStore Instance;
        public List<BoosterData> BoostersDatas;
        [SerializeField] public BoostersActionsRepository boostersActionsRepository;

        public Dictionary<BoosterType, Action> BoostersActions = new Dictionary<BoosterType, Action>();
        private void Awake()
        {
            Instance = this;
            boostersActionsRepository = new BoostersActionsRepository();
            
            // Only these three types have actions.
            BoostersActions.Add(BoosterType.TRAP_DISABLE, BoostersActionsRepository.BoosterAction1);
            BoostersActions.Add(BoosterType.GOLD_ENABLE, BoostersActionsRepository.BoosterAction2);
            BoostersActions.Add(BoosterType.ARMOR_ENABLE, BoostersActionsRepository.BoosterAction3);
            
            foreach (var boosterData in BoostersDatas)
            {
                // A repeated type in BoostersDatas makes Add throw ArgumentException.
                BoosterDatasDictionary.Add(boosterData.type, boosterData);
                // A data entry whose type has no action throws KeyNotFoundException.
                boosterData.ApplyBooster = BoostersActions[boosterData.type];
            }
        }
        public bool BuyBooster(BoosterData boosterData)
        {
            // With 120 gold and a price of 100, gold drops to 20 and the count rises by one. With
            // 80 gold the gold store opens and the method returns false.
            if (DataBase.instance.ResourcesData.Gold.Value >= boosterData.Price)
            {
                DataBase.instance.ResourcesData.Gold.Value -= boosterData.Price;
                boosterData.count++;
                PersistentStorage.Save();
                // The refresh goes through BoostersManager's view reference, not this class's
                // boostersUiView field.
                BoostersManager.Instance.boostersUiView.UpdateBoostersUIViews();
                MainMenuViewModel.instance.SyncResources();
                return true;
            }
            else
            {
                Dialogs.Show<StoreUIView>().Show(false);
                return false;
            }
        }

        public BoosterData GetBooster(BoosterType boosterType)
        {
            // Throws KeyNotFoundException for a type that is not in BoostersDatas.
            return BoosterDatasDictionary[boosterType];
        }
    }
}
