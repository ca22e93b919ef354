/*
 * A booster selection dialog shown before a level. It registers itself with BoostersManager, keeps
 * one BoostersUpdated subscription and redraws every BoosterUIView from BoostersStore's data. Show
 * sets the header, rewires the buttons, clears the previous selection, collects the selectors and
 * redraws them. Play starts the level through MapSceneScript when the map scene is loaded, and
 * otherwise reloads the current level through SceneController. When no BoostersManager exists,
 * Start and Show return before subscribing to anything.
 */
using System;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Boosters
{
    public class BoostersUIView : MonoBehaviour
    {
        public TextMeshProUGUI HeaderText;
        public Button CloseButton;
        public Button PlayButton;
        /// <summary>
        /// Show overwrites this with every active BoosterUIView in the scene, so selectors outside
        /// this dialog are redrawn as well.
        /// </summary>
        public BoosterUIView[] BoostersSelectors;
        private BoostersStoreUIView _boostersStoreUiView;
        private Action DisposeActions;

        public void Start()
        {
            if (BoostersManager.Instance == null)
            {
                return;
            }

            BoostersManager.Instance.boostersUiView = this;
            // A view that is never shown, like the level's panel, follows the counts and choices too.
            DisposeActions.SafeInvoke();
            DisposeActions = GlobalEventBus.Subscribe<BoostersUpdated>(e => UpdateBoostersUIViews());

            UpdateBoostersUIViews();
        }

        /// <summary>
        /// Releases the event-bus subscription of Start or Show.
        /// </summary>
        public void OnDestroy() => DisposeActions.SafeInvoke();

        public void Close()
        {
            Dialogs.Close<BoostersUIView>(this);
            Debug.Log("boosters uiView closed");
        }

        public BoostersUIView Show()
        {
            if (BoostersManager.Instance == null)
            {
                return this;
            }

            BoostersManager.Instance.boostersUiView = this;
            // Builds text such as "Level 5", with the localized word followed by the saved level
            // number.
            HeaderText.text = LocalizationDB.Localize("Level") + " " + global::RaceForNuts.PersistentStorage.data.Level;

            // The dialog is shown again and again: each Show replaces the previous subscription and
            // listeners, so one of each stays.
            DisposeActions.SafeInvoke();
            DisposeActions = GlobalEventBus.Subscribe<BoostersUpdated>(e => UpdateBoostersUIViews());
            PlayButton.onClick.RemoveListener(Play);
            PlayButton.onClick.AddListener(Play);
            CloseButton.onClick.RemoveListener(Close);
            CloseButton.onClick.AddListener(Close);

            // Clears the selection before each opening of the window.
            BoostersManager.Instance.ClearSelectedBoosters(); //сбрасываем выделения перед каждым открытием окна
            BoostersSelectors = FindObjectsOfType<BoosterUIView>();
            UpdateBoostersUIViews();
            Debug.Log("boosters uiView showed");
            
            return this;
        }

        public void UpdateBoostersUIViews()
        {
            foreach (var boosterUIView in BoostersSelectors)
            {
                // If a selector's bType has no entry in the store's dictionary, this throws
                // KeyNotFoundException.
                boosterUIView.UpdateView(BoostersStore.Instance.BoosterDatasDictionary[boosterUIView.bType]);
            }
        }

        public void Play()
        {
            Debug.Log("PLAY");
            
            var mapSceneScript = FindObjectOfType<MapSceneScript>();
            // Unity's object truth check also treats a destroyed MapSceneScript as absent.
            if (mapSceneScript)
            {
                mapSceneScript.PlayButtonPressed();
            }
            else
            {
                FindObjectOfType<SceneController>().ReloadLevel();
            }
        }
    }
}
