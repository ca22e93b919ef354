/*
 * Drives the main-menu overlay: it shows energy, money, nuts and the current level from
 * MainMenuViewModel, keeps a task badge in sync with quest events, and opens the store, health,
 * quest, settings, boosters and tutorial dialogs. Awake binds the view model, registers event
 * subscriptions and global request handlers, and adds each returned action to DisposeActions.
 * Update refreshes the energy count and refill timer each frame while the update flag is set. The
 * flag is cleared when energy reaches 5 and set again by the energy binding. Coin-earn and
 * nut-spend requests run coroutines that fly icon copies across the screen, change the view
 * model's values, and then call SyncResources and the request's onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.ViewModels.MainMenu;
using Assets.Scripts.Game.UI.Views.Boosters;
using Assets.Scripts.Game.UI.Views.KnowledgeBase;
using Assets.Scripts.Game.UI.Views.Settings;
using Assets.Scripts.Game.UI.Views.Store;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using CutSceneUtils;
using DG.Tweening;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.UI.Views.MainMenu
{
    public class MainMenuUIView : Base.Services.UI.View.BaseUIView<MainMenuViewModel>
    {
        public enum MainMenuState
        {
            Default,
            Quests,
            NotEnoughtMana,
            Health,
            Settings,
            Store,
            Nuts,
            GameLoopTutor,
            Boosters,
            BoostersStore
        }

        private MainMenuState currentState;

        public GameObject Header;
        public GameObject Footer;

        [SerializeField] private TextMeshProUGUI Energy;
        [SerializeField] private TextMeshProUGUI EnergyTimer;
        [SerializeField] private TextMeshProUGUI Money;
        [SerializeField] private TextMeshProUGUI Nuts;
        [SerializeField] private TextMeshProUGUI CurrentLevelText;
        public bool locked = false;
        [SerializeField] private Button SettingsButton;
        [SerializeField] private Button StartButton;
        [SerializeField] private Button TasksButton;
        [SerializeField] private Events EvetnsGroup;
        [SerializeField] private Button EnergyStoreButton;
        [SerializeField] private Button BankButton;
        [SerializeField] private Button NutsButton;
        [SerializeField] private TextMeshProUGUI ZoomLabel;
        [SerializeField] private GameObject DebugObject;

        public GameObject TaskNotification;

        [SerializeField] private GameObject NutsImage;
        [SerializeField] private GameObject CoinsImage;

        /// <summary>
        /// Set by OpenBoosters and closed by OpenBoostersStore, so OpenBoosters must have run first
        /// for there to be a view to close.
        /// </summary>
        private BoostersUIView _boostersUiView;

        private List<MainMenuState> prevState = new List<MainMenuState>();

        /// <summary>
        /// While true, Update rewrites the energy count and timer text every frame. It is cleared
        /// at a count of 5 and by OnDeinitialize.
        /// </summary>
        private bool update = true;

        private void Awake()
        {
            Initialize(MainMenuViewModel.instance);
            DisposeActions += GlobalEventBus.Subscribe<MapCamera.ZoomEvent>(OnZoom);
            DisposeActions += GlobalEventBus.Subscribe<AdsRewardEvent>(OnAdsReward);
            // Both handlers share the name AnimateSpendHandler; the request type picks the
            // overload.
            DisposeActions += GlobalRequest.SetHandler<AniamateNutsSpend>(AnimateSpendHandler);
            DisposeActions += GlobalRequest.SetHandler<AniamateCoinsEarn>(AnimateSpendHandler);
            DisposeActions += GlobalRequest.SetHandler<OpenTaskManagerRequest>(() =>
            {
                OpenTaskManager();
                return default(OpenTaskManagerRequest);
            });
            // Sets the first energy display before any frame runs: a count under 5 turns the timer
            // on at size 50, otherwise it shows the localized "Full" at size 60.
            if (ViewModel.Energy.Value.Data.Count < 5)
            {
                update = true;
                EnergyTimer.fontSize = 50;
            }
            else
            {
                update = false;
                EnergyTimer.text = LocalizationDB.Localize("Full");
                EnergyTimer.fontSize = 60;
            }

            DisposeActions += GlobalEventBus.Subscribe<QuestsController.NewQuestAvaliableEvent>((e) =>
                UpdateQuestNotification());
            DisposeActions += GlobalEventBus.Subscribe<QuestsController.QuestCompletedEvent>((e) =>
                UpdateQuestNotification());

            DisposeActions += GlobalEventBus.Subscribe<FBLinkEvent>((e) => { ChekFBReward(); });
            ChekFBReward();
            // The badge is refreshed once now and once more through YieldUtils.DelayedCall, which
            // gets this view from the lambda.
            Action par = UpdateQuestNotification;
            par();
            YieldUtils.DelayedCall(par, 10, () => this);
        }

        private void OnAdsReward(AdsRewardEvent obj)
        {
            // Each ad reward flies 150 coins from the pointer in bulks of 10, which makes 15 coin
            // icons, each adding 10 to Money when it arrives.
            GlobalRequest.Request(new AniamateCoinsEarn()
                {amount = 150, from = Input.mousePosition, bulkSize = 10});
        }

        public void ChekFBReward()
        {
            if (FacebookRewardDialog.HasReward)
            {
                Dialogs.Show<FacebookRewardDialog>();
            }
        }

        public void UpdateQuestNotification()
        {
            // The badge follows the quest controller's answer on whether any task can be
            // completed.
            ShowTaskNotification = GlobalRequest.Request<QuestsController.HasCanCompleteTaskRequest>().result;
        }

        public bool ShowTaskNotification
        {
            get => TaskNotification.activeSelf;
            set
            {
                Debug.Log("ShowTaskNotification" + value);
                if ((UnityEngine.Object) TaskNotification != (UnityEngine.Object) null)
                {
                    // Until the tutorial is complete the badge is forced off, whatever value is
                    // assigned.
                    if (PersistentStorage.data.TutorialStep == PersistentStorage.TutorialStep.Complete)
                    {
                        TaskNotification.SetActive(value);
                    }
                    else
                    {
                        TaskNotification.SetActive(false);
                    }
                }
            }
        }

        private void OnZoom(MapCamera.ZoomEvent obj)
        {
            if (ZoomLabel)
            {
                // The zoom factor is scaled to a truncated percent, so 1.257 shows "%125".
                ZoomLabel.text = "%" + (int) (obj.zoom * 100);
            }
        }

        protected override void OnDeinitialize()
        {
            this.update = false;
        }

        protected override void OnInitialize()
        {
            // Besides updating the count, this binding sets update again whenever energy drops
            // below 5, which starts the timer display after a Full state.
            DisposeActions += ViewModel.Energy.Bind((i) =>
            {
                Energy.text = i.Data.Count.ToString();
                if (i.Data.Count < 5)
                    update = true;
            });
            DisposeActions += ViewModel.Money.Bind((i) =>
            {
                // "{0:N0}" adds group separators for the current culture, and commas become
                // spaces, so 1234567 shows "1 234 567" where the separator is a comma.
                string text = string.Format("{0:N0}", i).Replace(",", " ");
                Money.text = text;
            });
            DisposeActions += ViewModel.Nuts.Bind((i) =>
            {
                Nuts.text = i.ToString();
            });
            DisposeActions += ViewModel.CurrentLevel.Bind((i) =>
            {
                CurrentLevelText.text = i.ToString();
            });

            // Pushes current resource values so the bindings above fill the labels.
            ViewModel.SyncResources();
        }

        void Update()
        {
            if (update)
            {
                Health.HealthData healthData = ViewModel.Energy.Value.Data;
                Energy.text = healthData.Count.ToString();
                // Only an exact count of 5 stops updates; the energy binding turns them back on
                // once the count drops below 5.
                if (healthData.Count == 5)
                {
                    update = false;
                    EnergyTimer.text = LocalizationDB.Localize("Full");
                    EnergyTimer.fontSize = 60;
                }
                else
                {
                    EnergyTimer.fontSize = 50;
                    EnergyTimer.text = healthData.timerString;
                }
            }
        }

        public void OpenShop(bool isBoosters)
        {
            // isBoosters is passed to the store's Show, and OpenBoostersStore uses it to open the
            // boosters part of the store.
            Dialogs.Show<StoreUIView>().Show(isBoosters);
        }

        public void OpenHealth()
        {
            Dialogs.Show<HealthUIView>();
        }

        public static void ShowToBeContinuedDialog()
        {
            GlobalRequest.Request(new ShowCutsceneDialogRequest
            {
                messages = new[]
                {
                    CutSceneUtils.CutSceneUtils.WithImage("@@ToBeContinued1", "9"),
                    CutSceneUtils.CutSceneUtils.WithImage("@@ToBeContinued2", "4"),
                    CutSceneUtils.CutSceneUtils.WithImage("@@ToBeContinued3", "3")
                }
            });
        }

        public void OpenTaskManager()
        {
            // With no active quests the player gets the three-message cutscene instead of the
            // quest list.
            if (!GlobalRequest.Request<QuestsController.HasActiveQuests>().result)
            {
                ShowToBeContinuedDialog();
                return;
            }

            var kbu = Dialogs.Show<KnowledgeBaseUiView>();
            kbu.Show(0);
            // Raises QuestListOpened after the knowledge base view has been shown on index 0.
            GlobalEventBus.Send(new QuestListOpened());
        }

        public void OpenSettings()
        {
            Dialogs.Show<SettingsUIView>().Show(0);
        }

        public void OpenGameLoopTutorial()
        {
            Dialogs.Show<GameLoop.GameLoopUIView>().Show();
        }

        public void OpenBoosters()
        {
            _boostersUiView = Dialogs.Show<BoostersUIView>().Show();
            // Hands the opened view to the boosters store singleton so the store can refer to it.
            BoostersStore.Instance.boostersUiView = _boostersUiView;
        }
        
        public void OpenBoostersStore()
        {
            OpenShop(true);
            // The store is opened before the boosters dialog is closed.
            Dialogs.Close(_boostersUiView);
        }
        public void ToggleZoomLimits()
        {
            MapCamera.clampOrthosize = !MapCamera.clampOrthosize;
        }

        public void IncTextureResolution()
        {
            // Unity's masterTextureLimit drops that many mip levels, with 0 meaning full size, so
            // decreasing it raises resolution. No bounds are applied here.
            QualitySettings.masterTextureLimit--;
        }

        public void DecTextureResolution()
        {
            QualitySettings.masterTextureLimit++;
        }

        private AniamateCoinsEarn AnimateSpendHandler(AniamateCoinsEarn request)
        {
            // The animation runs on its own, and the request is returned at once without changes.
            YieldUtils.Run(AnimateCoinsEarn(request));
            return request;
        }

        private AniamateNutsSpend AnimateSpendHandler(AniamateNutsSpend request)
        {
            YieldUtils.Run(AnimateNutsSpend(request));
            return request;
        }

        private IEnumerator AnimateCoinsEarn(AniamateCoinsEarn request)
        {
            List<Coroutine> listRoutines = new List<Coroutine>();
            float time = 0.5f;
            // count falls by one bulk per icon, so amount 150 with bulkSize 10 gives 15 icons.
            // Money grows only as each icon lands, not up front.
            int count = request.amount;
            
            while (count > 0)
            {
                // A bulkSize of zero or less is raised to 1 so the loop always makes progress.
                int bulk = Mathf.Max(1, request.bulkSize);
                count -= bulk;
                GameObject inst =
                    GameObject.Instantiate(CoinsImage, request.effectParent == null
                        ? CoinsImage.transform.parent
                        : request.effectParent.transform, true);
                inst.transform.position = request.from;
                inst.transform.localScale = Vector3.one * 0.3f;
                // Random.Range with ints excludes the upper bound, giving an offset from -30 to
                // 29. The offset is scaled by sin(t·π), so it is zero at both ends of the flight
                // and largest midway.
                int posNoiseScale = UnityEngine.Random.Range(-30, 30);
                int noiseScale = UnityEngine.Random.Range(0, 1);
                listRoutines.Add(
                    YieldUtils.Then(YieldUtils.Run(SimpleTween.Move(inst,
                            new TargetTransform
                            {
                                position = CoinsImage.transform.position,
                                scale = CoinsImage.transform.localScale,
                                positionEasing = Easing.WithNoise(Easing.InQuad,
                                    (t) => Mathf.Sin(t * Mathf.PI) * posNoiseScale)
                            }, 0.5f,
                            Easing.WithNoise(Easing.InOutQuad, (t) => Mathf.Sin(t * Mathf.PI) * noiseScale))),
                        () =>
                        {
                            GameObject.Destroy(inst);
                            // The captured bulk is added when the icon is destroyed on arrival.
                            ViewModel.Money.Value += bulk;
                        }));
                yield return new WaitForSeconds(time / request.amount);
            }

            // Waits for every flight to finish before syncing and calling onComplete.
            yield return YieldUtils.Await(listRoutines);
            ViewModel.SyncResources();
            request.onComplete.SafeInvoke();
        }

        private IEnumerator AnimateNutsSpend(AniamateNutsSpend request)
        {
            List<Coroutine> listRoutines = new List<Coroutine>();
            for (int i = 0; i < request.amount; i++)
            {
                // Nuts are taken away one by one as each icon launches, not when it lands.
                --ViewModel.Nuts.Value;
                GameObject inst =
                    GameObject.Instantiate(NutsImage,
                        request.effectParent == null ? NutsImage.transform.parent : request.effectParent.transform, true);
                int posNoiseScale = UnityEngine.Random.Range(-30, 30);
                int noiseScale = UnityEngine.Random.Range(0, 1);
                listRoutines.Add(
                    YieldUtils.Then(YieldUtils.Run(SimpleTween.Move(inst,
                            new TargetTransform
                            {
                                position = request.target,
                                positionFunc = request.positionFunc,
                                scale = Vector3.one * 0.65f,
                                positionEasing = Easing.WithNoise(Easing.InOutQuad,
                                    (t) => Mathf.Sin(t * Mathf.PI) * posNoiseScale)
                            }, 1.5f,
                            Easing.WithNoise(Easing.InOutQuad, (t) => Mathf.Sin(t * Mathf.PI) * noiseScale))),
                        () => GameObject.Destroy(inst)));
                // Icons launch 0.1 s apart and each flies for 1.5 s, so 5 nuts finish about 2 s
                // after the first launch.
                yield return new WaitForSeconds(0.1f);
            }

            yield return YieldUtils.Await(listRoutines);
            ViewModel.SyncResources();
            request.onComplete.SafeInvoke();
        }

        private static string GetPath(GameObject obj)
        {
            // Walks up the parents recursively, so an object Leaf under Child under Root gives
            // "/Root/Child/Leaf".
            return (obj.transform.parent == null ? string.Empty : GetPath(obj.transform.parent.gameObject)) + "/" +
                   obj.name;
        }
    }
}
