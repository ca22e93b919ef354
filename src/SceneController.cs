/*
 * Runs one level of the platformer: it loads a map scene additively beside this scene, places the
 * player and keeps the timer, enemies and player frozen until the first input starts them. Player
 * events (death, nut and mana pickups, coins) and timer expiry go to handlers that spend health or
 * game time through GlobalRequest, show the pause, loss, time-out and completion views, and report
 * progress to analytics. A death restarts from the last checkpoint or reloads the map, and a level
 * completes once all mana and at least one nut are collected. Time scale 0 freezes play and 0.9
 * resumes it. The best finished run lives in static fields and the ghost replays it one record per
 * physics step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Base.Services.Bigstat;
using Assets.Scripts.Game.UI.Views.Arcade;
using Assets.Scripts.Game.UI.Views.Boosters;
using Assets.Scripts.Game.UI.Views.Store;
using Assets.Scripts.GameV2.Objects.Enemy;
using Assets.Scripts.GameV2.UI.Loading;
using Debuging;
using DevToDev;
using RaceForNuts;
using RaceForNuts.Objects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Analytics = DevToDev.Analytics;

public partial class SceneController : MonoBehaviour
{
    public const string MapNamePrefix = "Map_";
    /// <summary>
    /// Null until a map scene is set, and set back to null when a load finds no scene with the
    /// map's name.
    /// </summary>
    public Scene? currentMap { get; private set; }
    public GameSceneUI UI;
    /// <summary>
    /// Counts deaths since the last completion; analytics reports it as "Died" and as DieCounter +
    /// 1 lives used.
    /// </summary>
    public int DieCounter;
    /// <summary>
    /// Counts purchased timer refills; analytics uses it to work out the total time played.
    /// </summary>
    public int BuyTimeCounter;
    public CoinsCounter coins;
    public AimsView aims;
    public GameTimer _timer;
    public PlayerScript player;
    public PlayerViewScript playerView;
    public GameCameraScript cameraScript;

    private MapScript map;
    public GhostPlayerScript ghost;
    public MapListAsset MapList;
    
    public GameObject HealthLooseView;
    /// <summary>
    /// Walks the maps of MapList; Start moves it to the first map and NextLevel advances it, so
    /// Current names the map in play.
    /// </summary>
    private IEnumerator<MapInfo> mapsIterator;


    public LevelHeatMap heatmap;

    /// <summary>
    /// Static, so the recorded ghost run survives ReloadLevel reloading the whole scene; null means
    /// there is no run to replay yet.
    /// </summary>
    private static List<PlayerStateRecord> ghostPath;

    /// <summary>
    /// True once ghostPath holds a run that reached completion, rather than one saved after a
    /// failed attempt.
    /// </summary>
    private static bool ghostFinished;

    /// <summary>
    /// Name of the map the static ghost run belongs to; OnMapReady clears the ghost when a
    /// different map loads.
    /// </summary>
    private static string ghostMap;

    /// <summary>
    /// Index of the next ghostPath record to replay; OnMapReady resets it to 1 on every map load.
    /// </summary>
    private int frameCounter = 0;

    private GameplaySettings currentSettings;

    
    public Animator startAnimator;
    public GameObject DebugButton;
    [SerializeReference]
    public UnityEvent LevelLoaded;

    [SerializeReference]
    public UnityEvent LevelReloaded;

    [SerializeReference]
    public UnityEvent LevelStarted;

    [SerializeReference]
    public UnityEvent LooseLevel;

    [SerializeReference]
    public UnityEvent TimeOutLevel;

    private void RestartLevel()
    {
        ReloadLevel();
    }

    /// <summary>
    /// Reloads the whole "TestScene" from scratch, but only if a health can be spent; otherwise it
    /// opens the health dialog and the level stays as it is.
    /// </summary>
    public void ReloadLevel()
    {
        if (LevelReloaded != null)
        {
            LevelReloaded.Invoke();
        }

        var levelCost = GlobalRequest.Request<TrySpendHealthRequest>(new TrySpendHealthRequest());
        if (levelCost.result) {
            LoadingScript.instance.NeedProgress = false;
            LoadingScript.instance.Show(YieldUtils.Run(SceneUtils.LoadScene("TestScene", LoadSceneMode.Single, null)));
            SetTimeScale(0.9f);
        } else
        {
            Dialogs.Show<HealthUIView>().Show();
        }
    }

    /// <summary>
    /// False from the moment the player is placed until the first input, so unpausing before then
    /// does not start the timer or enemies.
    /// </summary>
    bool levelStarted;

    /// <summary>
    /// Freezes play for the completion dialog: time scale 0, timer stopped, player and enemies
    /// paused.
    /// </summary>
    void CompleteLevel()
    {
        DieCounter = 0;
        player.Pause = true;
        _timer.Stop();
        SetTimeScale(0);
        SetEnemyesState(EnemyState.Pause);
    }

    /// <summary>
    /// Called by the timer when it runs out; hides the timer and leaves the time-out view's Pay,
    /// PayLife and Close buttons to decide what follows.
    /// </summary>
    void TimeOut()
    {
        TimeOutLevel?.Invoke();
        _timer.Stop();
        UI.Arcade.TimerContainer.SetActive(false);
    }

    /// <summary>
    /// Ends the attempt as a loss and shows the boosters dialog, whose close button and the
    /// "Blocker" object both lead to Exit.
    /// </summary>
    void Loose()
    {
        LooseLevel?.Invoke();
        // Restart followed by Stop refills the timer and keeps it stopped behind the loss dialog.
        _timer.Restart();
        _timer.Stop();
        UI.TimeOut.gameObject.SetActive(false);
        UI.Looser.gameObject.SetActive(true);
        UI.Looser.SetHeader(PersistentStorage.data.Level);
        UI.Looser.gameObject.SetActive(true);
        var boosters = Dialogs.Show<BoostersUIView>();
        boosters.CloseButton.onClick.AddListener(Exit);
        boosters.Show();
        GameObject.Find("Blocker").GetComponent<Button>().onClick.AddListener(Exit);
    }

    /// <summary>
    /// The player freezes first, then ShowDeath runs; if the retry is paid, the map restarts after
    /// a further delay seconds with time frozen. Restart passes 0 to skip that wait.
    /// </summary>
    void Dead(float delay = 1.5f)
    {
        SendDieAnalyticsEvent();
        SetEnemyesState(EnemyState.Pause);
        player.Pause = true;
        ShowDeath(() => { YieldUtils.DelayedCall(() =>
            {
                SetTimeScale(0);
                RestartMap();
            }, delay); }
        );
    }

    /// <summary>
    /// Decides whether a death can be retried: tutorial levels retry for free, other levels spend a
    /// health, and when none can be spent the loss screen follows after 1.5 seconds instead of the
    /// callback.
    /// </summary>
    void ShowDeath(Action successCallback)
    {
        HealthLooseView.SetActiveChecked(false);
        HealthLooseView.SetActiveChecked(true);
        _timer.Restart();
        _timer.Stop();
        UI.Arcade.TimerContainer.SetActive(true);
        DieCounter++;
        if (!IsTutorialLevel)
        {
            var levelCost = GlobalRequest.Request<TrySpendHealthRequest>(new TrySpendHealthRequest());
            if (!levelCost.result)
            {
                YieldUtils.DelayedCall(Loose, 1.5f);
            }
            else
            {
                YieldUtils.DelayedCall(successCallback, 1.0f);
            }
        }
        else
        {
            YieldUtils.DelayedCall(successCallback, 1.0f);
        }
    }

    private void SendDieAnalyticsEvent()
    {
        CustomEventParams param = new CustomEventParams();
        param.AddParam("x", player.Position.x);
        param.AddParam("y", player.Position.y);
        param.AddParam("Level", PersistentStorage.data.Level);
        Analytics.CustomEvent("Die", param);
    }

    /// <summary>
    /// Buys another full base time with a health, then resumes the timer, enemies and player; if no
    /// health can be spent nothing changes.
    /// </summary>
    void PayToPlayLife()
    {
        var levelCost = GlobalRequest.Request<TrySpendHealthRequest>(new TrySpendHealthRequest());
        if (levelCost.result)
        {
            UI.TimeOut.gameObject.SetActive(false);
            // The time added is one base time, so with a 60-second base the timer gains 60 seconds
            // whatever was left.
            _timer.AddTime(_timer._timer._baseTime);
            _timer.Resume();
            UI.Arcade.TimerContainer.SetActive(true);
            SetTimeScale(0.9f);
            SetEnemyesState(EnemyState.Action);
            player.Pause = false;
            BuyTimeCounter++;
        }
    }

    /// <summary>
    /// Same refill as PayToPlayLife but paid with game time; if that purchase fails, the store
    /// opens instead.
    /// </summary>
    void PayToPlay()
    {
        var result = GlobalRequest.Request<TryBuyGameTime>(new TryBuyGameTime());
        if (result.result)
        {
            UI.TimeOut.gameObject.SetActive(false);
            _timer.AddTime(_timer._timer._baseTime);
            _timer.Resume();
            UI.Arcade.TimerContainer.SetActive(true);
            SetTimeScale(0.9f);
            SetEnemyesState(EnemyState.Action);
            player.Pause = false;
            BuyTimeCounter++;
        } else
        {
            Dialogs.Show<StoreUIView>().Show(false);
        }
    }

    void SetEnemyesState(EnemyState state)
    {
        enemy.ForEach(e => e.SetState(state));
    }

    private List<BaseEnemy> enemy = new List<BaseEnemy>();
    

    private List<GameObject> tmpObjectList = new List<GameObject>();

    /// <summary>
    /// Wires player and timer events and the view buttons, then shows a map: an already loaded
    /// scene with a MapScript at its root is used as it is, otherwise the iterator's first map is
    /// loaded.
    /// </summary>
    void Start()
    {
        if (LevelLoaded != null)
        {
            LevelLoaded.Invoke();
        }

        Analytics.CustomEvent("PlatformerSceneInit");
        DebugButton.SetActiveChecked(DebugConsole.DeveloperMode);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Analytics.StartProgressionEvent("Level " + PersistentStorage.data.Level, new LocationEventParams());
        BigStat.SendEvent($"LEVELS/START_LEVEL_{PersistentStorage.data.Level}");
        cameraScript.Fade = 1;
        player.Died += p => Dead();
        player.OnPlayerTakeNut += player => OnPlayerTakeNut();
        player.OnPlayerTakeMana += player => OnplayerTakeMana();
        player.CoinTaken += (player, coin) => coins.Add();
        mapsIterator = MapList.GetMapsIterator();
        // Moves to the first map so that Current is valid for the load below and for
        // IsTutorialLevel.
        mapsIterator.MoveNext();
        _timer.OnEndTime += TimeOut;
        var currentScene = FindCurrentMapScene();
        if (currentScene == null)
        {
            YieldUtils.Run(LoadMapRoutine(mapsIterator.Current));
            
        }
        else
        {
            SetMapScene(currentScene.Value);
            LoadingScript.instance.Hide();
        }
        UI.Arcade.SettingsButton.onClick.AddListener(ShowPauseMenu);
        UI.Pause.CloseButton.onClick.AddListener(HidePauseMenu);
        UI.Pause.ResumeButton.onClick.AddListener(HidePauseMenu);
        UI.Pause.RestartButton.onClick.AddListener(Restart);
        UI.Pause.HomeButton.onClick.AddListener(Exit);
        
        UI.Complete._homeButton.onClick.AddListener(ExitFromCompleteView);
        UI.Looser.Close.onClick.AddListener(Exit);
        UI.Looser.Retry.onClick.AddListener(RestartLevel);
        UI.TimeOut.Close.onClick.AddListener(Loose);
        UI.TimeOut.Pay.onClick.AddListener(PayToPlay);
        UI.TimeOut.PayLife.onClick.AddListener(PayToPlayLife);
    }

    
    void FixedUpdate()
    {
        // The ghost replays the best recorded run, one record per physics step, as it was recorded;
        // it shows up once there is a run to replay.
        if (ghostPath != null && frameCounter < ghostPath.Count)
        {
            ghost.current = ghostPath[frameCounter++];
            ghost.gameObject.SetActiveChecked(true);
        }
    }

    /// <summary>
    /// Acts as a toggle: pressing settings while the pause menu is open closes it.
    /// </summary>
    void ShowPauseMenu()
    {
        if (UI.Pause.gameObject.activeSelf)
        {
            HidePauseMenu();
        }
        else
        {
            UI.Pause.gameObject.SetActive(true);
            _timer.Stop();
            SetTimeScale(0);
            SetEnemyesState(EnemyState.Pause);
            player.Pause = true;
        }
    }

    void HidePauseMenu()
    {
        UI.Pause.gameObject.SetActive(false);
        SetTimeScale(0.9f);
        // Before the first input the level stays frozen after the menu closes; only the time scale
        // is restored.
        if (!levelStarted) return;
        _timer.Resume();
        SetEnemyesState(EnemyState.Action);
        player.Pause = false;

    }
    
    

    public void SetAutoRunMode()
    {
        player.Control = ControlsMode.Auto;
        player.InitController();
    }

    public void SetClassicMode()
    {
        player.Control = ControlsMode.Manual;
        player.InitController();

    }
    public void SetHoldMode()
    {
        player.Control = ControlsMode.AutoHoldRun;
        player.InitController();
    }
    
    public void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    public void Restart()
    {
        Dead(0);
    } 
    
    /// <summary>
    /// Fades to black, then restores the last checkpoint or, without one, reloads the current map
    /// with the same base time. The first failed attempt on a map with no ghost becomes the ghost
    /// run. LevelReloaded fires straight away, before the fade ends.
    /// </summary>
    public void RestartMap()
    {
        UI.Pause.gameObject.SetActive(false);
        cameraScript.FadeTo(1);
        YieldUtils.Run(FadeCam(1,() =>
        {
            if (map.lastCheckpoint != null)
            {
                LoadCheckpoint(map.lastCheckpoint);
            }
            else
            {
                if (ghostPath == null)
                {
                    SaveHistory();
                }
                YieldUtils.Run(LoadMapRoutine(currentMap.Value.name, (int)_timer._timer._baseTime));
            }
        }));
        LevelReloaded?.Invoke();
    }
    
    /// <summary>
    /// Snapshot checkpoints rebuild the map from the newest copy in the "MapSnapshot" scene; other
    /// checkpoints only move the player back and fade in.
    /// </summary>
    private void LoadCheckpoint(CheckPoint checkpoint)
    {
        if (checkpoint.type == CheckPointType.Snapshot)
        {
            YieldUtils.Run(UnloadScene());
            var combined = SceneManager.GetSceneByName("MapSnapshot");
            var map = SceneManager.CreateScene(currentMap.Value.name + "_Loaded");
            // The newest snapshot is the last root: it holds the map as it was at this checkpoint.
            var snapshots = combined.GetRootGameObjects();
            var go = snapshots[snapshots.Length - 1];
            var currentScene = SceneManager.GetActiveScene();
            // Objects detached from the copy stay in its scene, so it is moved to the new map scene.
            SceneManager.MoveGameObjectToScene(go, map);
            SceneManager.SetActiveScene(map);
            go.transform.DetachChildren();
            SceneManager.SetActiveScene(currentScene);
            Destroy(go);
            // SetMapScene runs OnMapReady, which fades in and puts the player on the map's start
            // point; the next line then moves the player back to the checkpoint.
            SetMapScene(map);
            MovePlayerTo(checkpoint.transform.position, LookDirectionEnum.Right);
        }
        else
        {
            MovePlayerTo(checkpoint.transform.position, LookDirectionEnum.Right);
            cameraScript.FadeTo(0);
        }
    }

    /// <summary>
    /// The ghost keeps the list the player recorded, and NewHistory makes later recording start a
    /// new history.
    /// </summary>
    void SaveHistory()
    {
        ghostPath = player.stateHistory;
        player.NewHistory();
    }

    public void OnplayerTakeMana()
    {
        TryComplete();
    }

    public void UpdateAims()
    {
        aims.SetUp(map.NutsCollected > 0, map.ManaCollected, map.ManaCount);
    }

    /// <summary>
    /// Called on every nut and mana pickup, so the order of pickups does not matter; for example
    /// mana 3 of 3 with one nut completes, while mana 2 of 3 only updates the aims.
    /// </summary>
    public void TryComplete()
    {
        UpdateAims();
        if (map.ManaCollected == map.ManaCount && map.NutsCollected > 0)
        {
            YieldUtils.Run(CompleteCollect());
        }
    }


    public void OnPlayerTakeNut()
    {
        TryComplete();
        
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, levels 1 to 4 always count as tutorial, and later
    /// levels count only when the current map's name contains "Tutorial".
    /// </summary>
    private bool IsTutorialLevel
    {
        get
        {
            return
                PersistentStorage.data.Level <= 4 || mapsIterator?.Current != null &&
                mapsIterator.Current.name.Contains("Tutorial");
        }
    }
    /// <summary>
    /// Rewards are 10 coins for finishing, 100 more if time is left outside the tutorial, and 10
    /// per coin collected; for example 3 coins with time left give 10 + 100 + 30 = 140.
    /// </summary>
    IEnumerator CompleteCollect()
    {

        BigStat.SendEvent($"LEVELS/FINISH_LEVEL_{PersistentStorage.data.Level}");
        var timeCoins = _timer.timeLeft>0 && !IsTutorialLevel ? 100 : 0;
        int completeCoins = 10;
        var collectedCoins = coins.collected * 10;
        var summ = completeCoins + timeCoins + collectedCoins;
        var addLife = IsTutorialLevel;

        SendCompleteAnalytics(true, addLife, completeCoins, timeCoins, collectedCoins);

        GlobalEventBus.Send(new LevelFinishedEvent()
        {
            CoinsEarned = summ,
            NutsEarned = 1,
            HealthReturned = addLife
        });

        // The ghost is replaced when there is none, when it came from an unfinished run, or when
        // it has more records than this run: a 900-step ghost gives way to a 750-step finish, so
        // the fastest finish is kept.
        if (ghostPath == null || !ghostFinished || ghostPath.Count > player.stateHistory.Count) SaveHistory();
        ghostFinished = true;
        // The tutorial is its tutorial levels: the first level past them completes it. addLife was read before the
        // finish raised the level.
        if (!addLife) PersistentStorage.data.TutorialStep = PersistentStorage.TutorialStep.Complete;
        PersistentStorage.Save();
        player.OnComplete.Invoke();
        player.gameObject.SetActive(false);
        player.controllerDirection = Vector2.zero;
        _timer.Stop();
        UnloadMapFromCache();
        yield return new WaitForSecondsRealtime(1);
        // Written after the nut handlers have run, so the nut point is in this map's record.
        heatmap.OnFinish();
        CompleteLevel();
        Analytics.CustomEvent("ShowCompleteDialog");

        UI.Complete.Show(completeCoins, IsTutorialLevel ? 0: timeCoins, collectedCoins, addLife);
        cameraScript.FadeTo(0.5f);


    }

    void UnloadMapFromCache()
    {
    }

    /// <summary>
    /// Ends the level's analytics progression with its success flag, the time played, deaths and
    /// lives used, and the coins earned by source.
    /// </summary>
    public void SendCompleteAnalytics(bool success, bool lifeEarned = false, int winCoins = 0, int timeCoins = 0, int collectCoint = 0)
    {
        // Time played is the base time, plus one base time per refill, minus what is left: a
        // 60-second base with one refill and 20 seconds left gives 60 + 60 - 20 = 100.
        var time = (long)(_timer._timer._baseTime + (this.BuyTimeCounter * _timer._timer._baseTime) - _timer.timeLeft);

        LocationEventParams completeParams = new LocationEventParams();
        completeParams.SetSuccessfulCompletion(success);
        completeParams.SetDuration(time);

        completeParams.SetSpent(new Dictionary<string, int>()
            {
                {"Time", (int)time},
                {"Died", (int)DieCounter},
                {"Life", DieCounter + 1}

            });
        completeParams.SetEarned(new Dictionary<string, int>()
            {
                {"Coins(Time)", (int)timeCoins},
                {"Coins(Collected)", (int)collectCoint},
                {"Coins(Win)", (int)winCoins},
                {"Nut", (int)(success ? 1 : 0)}
            });

        Analytics.EndProgressionEvent("Level " + PersistentStorage.data.Level,
            completeParams);

    }

    /// <summary>
    /// Advances to the next map; tutorial levels load for free, others need a health, and either
    /// running out of maps or failing to pay exits to home.
    /// </summary>
    public void NextLevel()
    {
        BigStat.SendEvent($"LEVELS/START_LEVEL_{PersistentStorage.data.Level}");
        player.Pause = false;
        _timer.Restart();
        if (mapsIterator.MoveNext())
        {
            if ((IsTutorialLevel) || GlobalRequest.Request<TrySpendHealthRequest>(new TrySpendHealthRequest()).result)
            {
                LoadMap(mapsIterator.Current);
            }
            else
            {
                Exit();
            }
        }
        else
        {
            Exit();
        }
    }

    /// <summary>
    /// Loops once per frame until the camera fade equals the target exactly, then runs the callback
    /// and restores the play time scale.
    /// </summary>
    IEnumerator FadeCam(float to, Action callback)
    {
        cameraScript.FadeTo(to);
        while (cameraScript.Fade != to) yield return null;
        callback();
        SetTimeScale(0.9f);
        
    } 
    
   

    /// <summary>
    /// Time scale goes to 1 first because WaitForSeconds counts scaled time and would never finish
    /// while time is frozen at 0.
    /// </summary>
    IEnumerator ExitRoutine()
    {
        player.body.velocity = Vector2.zero;
        Destroy(player.body.GetComponent<CircleCollider2D>());
        SetTimeScale(1);
        yield return new WaitForSeconds(0.5f);
        LoadingUI.GoHome();
    }

    public void ExitFromCompleteView()
    {
        Analytics.CustomEvent("ExitCompleteDialog");
        Exit();
    }

    /// <summary>
    /// Level 2 in the resources data restarts the level instead of going home.
    /// </summary>
    public void Exit()
    {
        
        // A completed level has already ended its progression as a success.
        if (!UI.Complete.gameObject.activeSelf) SendCompleteAnalytics(false);
        
        if ((int)DataBase.instance.ResourcesData.Level == 2)
        {
            RestartLevel();
        }
        else
            LoadingScript.instance.Show(YieldUtils.Run(ExitRoutine()));
    }

    /// <summary>
    /// Moves the Changed subscription from the previous settings to the new ones, so a later change
    /// to the settings applies them again and only one subscription stays active.
    /// </summary>
    private void ApplySettings(GameplaySettings settings)
    {
        if (currentSettings) currentSettings.Changed -= ApplySettings;
        cameraScript.ShowAllMode = settings.FixedCamera;
        currentSettings = settings;
        var player = this.player;
        player.settings = settings.playerSettings;
        player.Control = settings.playerControl;
        player.InitController();
        Physics2D.gravity = settings.gravity;
        Time.timeScale = settings.TimeScale;
        if (currentSettings) currentSettings.Changed += ApplySettings;
    }

    /// <summary>
    /// Runs every time a map scene is set: it applies the map's settings, places the player on the
    /// start point, resets the ghost when the map changed, collects the scene's enemies, starts the
    /// heatmap and fades the camera in.
    /// </summary>
    void OnMapReady()
    {
        ApplySettings(map.settings);

        UpdateAims();
        var startPoints = map.GetComponentInChildren<LevelStartPoint>();
        if (startPoints != null)
        {
            MovePlayerTo(startPoints.transform.position, startPoints.direction);
        }
        // Overrides the time scale that ApplySettings just took from the map settings.
        SetTimeScale(0.9f);
       
        frameCounter = 1;
        // A map's ghost replays only runs recorded on that map.
        if (ghostMap != mapsIterator.Current.name)
        {
            ghostPath = null;
            ghostFinished = false;
            ghostMap = mapsIterator.Current.name;
            ghost.gameObject.SetActive(false);
        }

        // Taken again on every map load, so SetEnemyesState only reaches enemies of the map now
        // loaded.
        enemy = FindObjectsOfType<BaseEnemy>().ToList();
        SetEnemyesState(EnemyState.IDLE);
        heatmap.SetPlayer(player);
        heatmap.OnBegin();
        cameraScript.CenterTarget();
        cameraScript.FadeTo(0);
        GlobalEventBus.Send<MapReady>();
        Analytics.CustomEvent("PlatformerOnMapReady");

    }

    /// <summary>
    /// Resets the player's body, history and controller at the position and leaves everything
    /// frozen; the one-time input handler then starts the timer and enemies, applies the selected
    /// boosters and raises LevelStarted.
    /// </summary>
    private void MovePlayerTo(Vector2 position, LookDirectionEnum direction = LookDirectionEnum.Right)
    {
        //User regular play
        if (player.controller is PlayerControllerManual)
        {
            UI.HideSwipeHint();
            UI.HideBoosters();
            SetEnemyesState(EnemyState.Action);
            player.Pause = false;
        }
        else
        {
            UI.ShowSwipeHint();
            if (!IsTutorialLevel)
            {
                UI.ShowBoosters();
            }
            else
            {
                UI.HideBoosters();
            }
        }

        player.NewHistory();
        player.transform.position = position;
        player.body.velocity = Vector2.zero;
        player.body.angularVelocity = 0;
        player.body.rotation = 0;
        player.InitController();
        player.LookDirection = direction == LookDirectionEnum.Right ? 1 : -1;
        player.gameObject.SetActive(true);
        player.Init();
        cameraScript.CenterTarget();
        _timer.Stop();
        player.Pause = true;
        levelStarted = false;
        player.UserInteractionOnce += p => { levelStarted = true; UI.HideSwipeHint(); UI.HideBoosters(); _timer.Resume(); player.Pause = false; SetEnemyesState(EnemyState.Action); startAnimator.SetBool("Active", false); Assets.Scripts.Game.UI.Views.Store.Boosters.BoostersManager.Instance.ApplySelectedBoosters(); LevelStarted?.Invoke();};
        startAnimator.transform.position = position;
        startAnimator.SetBool("Active", true);

    }

    /// <summary>
    /// Returns the first loaded scene that has a MapScript on a root object, or null when no scene
    /// has one.
    /// </summary>
    Scene? FindCurrentMapScene()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.GetRootGameObjects().Any(go => go.GetComponent<MapScript>()!=null))
            {
                return scene;
            }
        }

        return null;

    }

    /// <summary>
    /// Undoes the NeverSleep setting made in Start.
    /// </summary>
    private void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    public void LoadMap(MapInfo mapInfo)
    {
        YieldUtils.Run(FadeCam(1, () =>{ YieldUtils.Run(LoadMapRoutine(mapInfo)); }));
    }


    /// <summary>
    /// Reload form used by RestartMap: it rebuilds a MapInfo from the scene name and the current
    /// base time.
    /// </summary>
    IEnumerator LoadMapRoutine(string name, int time)
    {
        return LoadMapRoutine(new MapInfo() {name = name, time = time});
    }

    /// <summary>
    /// Unloads the current map if there is one, fetches the map's bundle when maps come from a
    /// server, loads the scene additively and sets it as the map.
    /// </summary>
    IEnumerator LoadMapRoutine(MapInfo mapInfo)
    {

        // The base time is set before loading, so reloads keep the time given by the caller. The
        // timer is refilled to it and stays frozen until the first touch.
        _timer.SetBaseTime(mapInfo.time);
        _timer.Restart();
        _timer.Stop();
        cameraScript.Fade = 1;
        if (currentMap != null)
        {
            yield return UnloadScene();
        }

        var progress = new AssetBundleManager.LoadingProgress();
        var sceneLoading = new AssetBundleManager.LoadingProgress();
        LoadingScript.instance.SetProgress(progress);
        Coroutine loadingProcess = null;
        if (MapListAsset.LoadMapsFromServer)
        {
            loadingProcess = YieldUtils.Run(AssetBundleManager.LoadScene(mapInfo.name, progress));
        }


        // Waits each frame until the progress object reports done before the additive scene load
        // begins.
        while (!progress.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return loadingProcess;
        yield return sceneLoading.Add(SceneUtils.LoadSceneAsync(mapInfo.name, LoadSceneMode.Additive));
        if (LoadingScript.instance.IsVisible)
        {
            LoadingScript.instance.Hide();
        }

        // The loaded scene is found by name; if none matches, the error below is logged and
        // currentMap stays null.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.name == mapInfo.name)
            {
                SetMapScene(scene);
                yield break;
            }
        }

        Debug.LogErrorFormat("Scene '{0}' is not exists", mapInfo.name);
        currentMap = null;
    }

    /// <summary>
    /// Does nothing when no map is loaded; otherwise unloads the current map scene by name and
    /// finishes when the unload does.
    /// </summary>
    public IEnumerator UnloadScene()
    {
        if (currentMap == null)
        {
            yield break;
        }
        DisposeMap();
        yield return SceneManager.UnloadSceneAsync(currentMap.Value.name);
    }

    /// <summary>
    /// The order matters: FindMapScript reads currentMap, InitMap reads map, and OnMapReady needs
    /// both.
    /// </summary>
    private void SetMapScene(Scene scene)
    {
        currentMap = scene;
        map = FindMapScript();
        InitMap();
        OnMapReady(); 
    }

    /// <summary>
    /// Fills the reused list with the scene's root objects and returns the first one that has a
    /// MapScript, or null.
    /// </summary>
    MapScript FindMapScript()
    {
        tmpObjectList.Clear();
        currentMap.Value.GetRootGameObjects(tmpObjectList);
        for (var i = 0; i < tmpObjectList.Count; i++)
        {
            var go = tmpObjectList[i];
            var map = go.GetComponent<MapScript>();
            if (map != null)
            {
                return map;
            }
        }
        return null;
    }

    /// <summary>
    /// Resets the coin counter to 0 of the map's coin total and bounds the camera to the map.
    /// </summary>
    void InitMap()
    {
        coins.Set(0, map.CoinsCount);
        cameraScript.bounds = map.GetComponent<CameraBounds>();
    }

    void DisposeMap()
    {
        
    }
}
