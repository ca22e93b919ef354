using System;
using Assets.Scripts.Game.UI.Views.Store;
using RaceForNuts;
using UnityEngine;

/// <summary>
/// The game's start: brings up the services before the first scene's objects wake, and answers
/// the requests for the player's resources.
/// </summary>
public static class Main
{
    public static StoreService storeService;
    public static LifeRequestsController LifeRequestController;

    /// <summary>
    /// Removes the handlers of the last start, so a restarted engine (tests) answers only once.
    /// </summary>
    private static Action stopServices;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Start()
    {
        stopServices.SafeInvoke();

        // YieldUtils' coroutines run on the UnityEvents host, and the resources must be loaded
        // before anything reads them (MainMenuViewModel reads DataBase.instance as it is created).
        var host = UnityEvents.instance;
        DataBase.instance = new DataBase();
        LocalizationDB.Initialize();
        // Saved quests replay their repairs and the repair counts live only in memory, so the map's
        // state comes first; both answer requests before the main menu and the map wake.
        new MapObjectsStateController();
        new QuestsController();
        Facebook.Unity.FB.Init();
        storeService = new StoreService();
        LifeRequestController = new LifeRequestsController();
        new Debuging.DebugConsole();
        NotificationsManager.Init();

        stopServices = GlobalRequest.SetHandler<TrySpendHealthRequest>(SpendHealth);
        stopServices += GlobalRequest.SetHandler<TryBuyGameTime>(BuyGameTime);
        stopServices += GlobalRequest.SetHandler<EarnCoins>(AddCoins);
        stopServices += GlobalEventBus.Subscribe<LevelFinishedEvent>(OnLevelFinished);
        stopServices += () => { UnityEvents.ApplicationPause -= NotificationsManager.OnPause; UnityEvents.ApplicationQuit -= NotificationsManager.OnQuit; };
    }

    private static TrySpendHealthRequest SpendHealth(TrySpendHealthRequest request)
    {
        var health = DataBase.instance.ResourcesData.Health;
        request.result = health.Value.Data.Count > 0;
        if (request.result)
        {
            health.Value = health.Value.SpendOne();
            PersistentStorage.Save();
        }
        return request;
    }

    private static TryBuyGameTime BuyGameTime(TryBuyGameTime request)
    {
        var gold = DataBase.instance.ResourcesData.Gold;
        request.result = gold.Value >= Config.GameTimePrice;
        if (request.result)
        {
            gold.Value -= Config.GameTimePrice;
            PersistentStorage.Save();
        }
        return request;
    }

    private static EarnCoins AddCoins(EarnCoins request)
    {
        DataBase.instance.ResourcesData.Gold.Value += request.amount;
        PersistentStorage.Save();
        return request;
    }

    private static void OnLevelFinished(LevelFinishedEvent e)
    {
        var resources = DataBase.instance.ResourcesData;
        resources.Gold.Value += e.CoinsEarned;
        resources.Nuts.Value += e.NutsEarned;
        if (e.HealthReturned)
        {
            resources.Health.Value = resources.Health.Value.AddOne();
        }
        resources.Level.Value++;
        PersistentStorage.Save();
    }
}
