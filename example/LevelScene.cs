// The level scene "TestScene" (the name the game loads to play a level) and the loading view prefab, built in code from
// the game's own classes and wired as the scene file wires them. SceneController loads the maps of the map list asset
// (src/MapList.json, loaded here as the engine loads an asset) into it additively and moves the player to their start.
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game.UI.Views.Arcade;
using Assets.Scripts.Game.UI.Views.Boosters;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using static Example.Wire;

namespace Example
{
    /// <summary>
    /// Registers the level scene builder with Engine and places a LoadingView template into
    /// Resources under that key. Build makes the HUD canvas first, then builds HomeScene's
    /// boosters, purchase, energy and store windows under a DialogsLayer of its own. After that it
    /// creates the player, its view, the ghost, the camera and the heat map, and hands all of them
    /// to one SceneController through public fields. The final wiring links TimeOutLevel to the
    /// time-out view and the completion view's Next button to NextLevel. MapList reads the embedded
    /// JSON into a new MapListAsset on each call.
    /// </summary>
    public static class LevelScene
    {
        public const string Name = "TestScene";

        public static void Register()
        {
            Engine.RegisterScene(Name, () => Build());
            // LoadingView() is called here at registration rather than inside the deferred scene
            // builder.
            Resources.Register("LoadingView", LoadingView());
        }

        /// <summary>The map list asset: the game's data file read into its ScriptableObject.</summary>
        public static MapListAsset MapList()
        {
            // The name is set by hand because a ScriptableObject created at runtime has no asset
            // name of its own.
            var asset = ScriptableObject.CreateInstance<MapListAsset>();
            asset.name = "MapList";
            // GetManifestResourceStream returns null for a resource name that does not match
            // exactly. The StreamReader constructor then throws ArgumentNullException.
            using (var reader = new StreamReader(typeof(LevelScene).Assembly.GetManifestResourceStream("MapList.json")))
                JsonUtility.FromJsonOverwrite(reader.ReadToEnd(), asset);
            return asset;
        }

        private static void Build()
        {
            // Four templates are made here: the two effect templates go to the player view, and
            // the two flight templates go to the aims view.
            var deathEffect = Engine.Prefab(() => new GameObject("Death Effect"));
            var completeEffect = Engine.Prefab(() => new GameObject("Complete Effect"));
            var manaFlight = Engine.Prefab(() => Sprite(null, "Mana Flight"));
            var nutFlight = Engine.Prefab(() => Sprite(null, "Nut Flight"));

            // The HUD first: it answers the player's requests for the on-screen controls as soon as the player wakes.
            var ui = new GameObject("Game UI");
            ui.AddComponent<Canvas>();
            var hud = ui.AddComponent<GameSceneUI>();

            var arcade = Child(ui.transform, "Arcade").AddComponent<ArcadeUIView>();
            var aims = Child(arcade.transform, "Aims").AddComponent<AimsView>();
            // There is one nut aim and three mana aims, and each starts with Active set to false
            // through Aim.
            aims.Nut = Aim(aims.transform, "Nut Aim");
            aims.Mana = new List<AimItem> { Aim(aims.transform, "Mana Aim 1"), Aim(aims.transform, "Mana Aim 2"), Aim(aims.transform, "Mana Aim 3") };
            aims.manaAnimationPrefab = manaFlight;
            aims.nutAnimationPrefab = nutFlight;
            arcade.Aims = aims;
            arcade.TimerContainer = Child(arcade.transform, "Timer");
            // GameTimer and its TextMeshProUGUI share the Timer object, so the timer's label is
            // that node itself.
            arcade.Timer = arcade.TimerContainer.AddComponent<GameTimer>();
            arcade.Timer.label = arcade.TimerContainer.AddComponent<TextMeshProUGUI>();
            // The coin counter is a child of the arcade view, but it reaches code only through
            // controller.coins.
            var coins = Child(arcade.transform, "Coins").AddComponent<CoinsCounter>();
            coins.label = coins.gameObject.AddComponent<TextMeshProUGUI>();
            arcade.SettingsButton = Button(arcade.transform, "Settings");
            hud.Arcade = arcade;

            hud.swipeHint = Label(ui.transform, "Swipe Hint", "Touch to start");
            hud.swipeHint.gameObject.AddComponent<Animator>();
            hud.Boosters = BoostersPanel(ui.transform);
            hud.ManualUI = Child(ui.transform, "Manual UI");
            // Both control arrows are children of Manual UI, so switching ManualUI off hides them
            // together.
            hud.leftControlsArrow = Child(hud.ManualUI.transform, "Left Arrow");
            hud.rightControlsArrow = Child(hud.ManualUI.transform, "Right Arrow");

            hud.Pause = Child(ui.transform, "Pause").AddComponent<PauseUIView>();
            hud.Pause.CloseButton = Button(hud.Pause.transform, "Pause Close");
            hud.Pause.ResumeButton = Button(hud.Pause.transform, "Resume");
            hud.Pause.RestartButton = Button(hud.Pause.transform, "Restart");
            hud.Pause.HomeButton = Button(hud.Pause.transform, "Pause Home");
            // Pause, Complete, Looser and TimeOut are each built active and switched off only
            // after their fields are filled, so every one of them starts hidden.
            hud.Pause.gameObject.SetActive(false);

            hud.Complete = Child(ui.transform, "Complete").AddComponent<CompleteUIVIew>();
            hud.Complete.completeCoinsText = Label(hud.Complete.transform, "Complete Coins", "");
            hud.Complete.timeCoinsText = Label(hud.Complete.transform, "Time Coins", "");
            hud.Complete.collectedCoinsText = Label(hud.Complete.transform, "Collected Coins", "");
            hud.Complete.totalCoinsText = Label(hud.Complete.transform, "Total Coins", "");
            // lifeReward holds the +1 label's GameObject rather than its text component.
            hud.Complete.lifeReward = Label(hud.Complete.transform, "Life Back", "+1").gameObject;
            hud.Complete._nextButton = Button(hud.Complete.transform, "Next");
            hud.Complete._homeButton = Button(hud.Complete.transform, "Complete Home");
            hud.Complete.gameObject.SetActive(false);

            hud.Looser = Child(ui.transform, "Looser").AddComponent<LooserUIView>();
            hud.Looser.Header = Label(hud.Looser.transform, "Looser Header", "");
            hud.Looser.Close = Button(hud.Looser.transform, "Looser Close");
            hud.Looser.Retry = Button(hud.Looser.transform, "Retry");
            hud.Looser.gameObject.SetActive(false);

            hud.TimeOut = Child(ui.transform, "Time Out").AddComponent<TimeOutUIVIew>();
            Label(hud.TimeOut.transform, "Time Out Header", "Time is up");
            hud.TimeOut.Pay = Button(hud.TimeOut.transform, "Pay");
            // The pay price is written once at build time from Config.GameTimePrice.
            Label(hud.TimeOut.Pay.transform, "Price", Config.GameTimePrice.ToString());
            hud.TimeOut.PayLife = Button(hud.TimeOut.transform, "Pay Life");
            hud.TimeOut.Close = Button(hud.TimeOut.transform, "Time Out Close");
            hud.TimeOut.gameObject.SetActive(false);

            // Plays its "life lost" animation each time it is switched on.
            var healthLoose = Child(ui.transform, "Health Lost");
            healthLoose.AddComponent<Animator>();
            healthLoose.SetActive(false);
            var debugButton = Button(ui.transform, "Debug").gameObject;
            // The debug button starts inactive and reaches the controller as DebugButton; the mode
            // buttons created further down are its children.
            debugButton.SetActive(false);
            // The fader's CanvasGroup is handed only to the camera script.
            var fader = Child(ui.transform, "Fader").AddComponent<CanvasGroup>();

            // The dialogs the level opens, as the home scene has them: boosters after a loss, the store when gold is
            // short, the energy dialog when no life is left.
            var dialogs = Child(ui.transform, "Dialogs");
            dialogs.AddComponent<DialogsLayer>();
            // This follows the home scene's order. Boosters is called without a menu, so it gets
            // no Buy Boosters button, and Store comes after the hide loop so it stays active.
            HomeScene.Boosters(dialogs.transform);
            HomeScene.BoostersStoreDialog(dialogs.transform);
            HomeScene.Health(dialogs.transform);
            foreach (Transform dialog in dialogs.transform)
                dialog.gameObject.SetActive(false);
            HomeScene.Store(dialogs.transform);

            // The world: the player, its view, the ghost of the best run, the start marker, the camera and the heat map.
            var playerObject = new GameObject("Player");
            var player = playerObject.AddComponent<PlayerScript>();
            player.body = playerObject.AddComponent<Rigidbody2D>();
            playerObject.AddComponent<CircleCollider2D>().radius = 0.5f;
            // Maps.Settings() supplies the player settings, and the ghost later reuses this same
            // settings object.
            player.settings = Maps.Settings().playerSettings;
            // FloorOffset (0, -0.5) places the 0.3 × 0.1 floor sensor at the bottom edge of the
            // collider, whose radius is 0.5.
            player.sensorsSettings = new SensorsSettings { FloorOffset = new Vector2(0, -0.5f), FloorSize = new Vector2(0.3f, 0.1f) };
            player.PlayerMaterial = new Material();
            // OnKillEvent starts as an empty UnityEvent with no listeners.
            player.OnKillEvent = new UnityEvent();

            // The view is a separate root object rather than a child of the player. It points at
            // the player through view.player, and player.playerViewScript points back at the view.
            var view = new GameObject("Player View").AddComponent<PlayerViewScript>();
            view.player = player;
            view.animator = view.gameObject.AddComponent<Animator>();
            view.flipObject = Sprite(view.transform, "Squirrel");
            view.bubble = Sprite(view.transform, "Bubble");
            // The bubble sprite starts inactive.
            view.bubble.SetActive(false);
            view.trailEffect = Effect(view.transform, "Trail");
            view.brakeEffect = Effect(view.transform, "Brake");
            view.wallBrakeEffect = Effect(view.transform, "Wall Brake");
            view.landEffect = Effect(view.transform, "Land");
            view.wallLandEffect = Effect(view.transform, "Wall Land");
            view.deathEffect = deathEffect;
            view.completeEffect = completeEffect;
            player.playerViewScript = view;

            // The ghost shows up once there is a recorded run to replay.
            var ghost = Sprite(null, "Ghost").AddComponent<GhostPlayerScript>();
            ghost.settings = player.settings;
            ghost.gameObject.SetActive(false);

            // Only the start marker's Animator is kept, and it is passed on as
            // controller.startAnimator.
            var startMarker = Sprite(null, "Start Marker").AddComponent<Animator>();

            var cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0, 0, -10);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            var cameraScript = cameraObject.AddComponent<GameCameraScript>();
            // The camera follows the player's transform and fades through the HUD's Fader group.
            cameraScript.target = player.transform;
            cameraScript.fader = fader;

            var heatmap = new GameObject("Heat Map").AddComponent<LevelHeatMap>();

            // SceneController is created last, once everything it refers to exists, and every
            // reference reaches it by plain field assignment.
            var controller = new GameObject("Scene Controller").AddComponent<SceneController>();
            controller.UI = hud;
            controller.coins = coins;
            controller.aims = aims;
            controller._timer = arcade.Timer;
            controller.player = player;
            controller.playerView = view;
            controller.cameraScript = cameraScript;
            controller.ghost = ghost;
            // Each build calls MapList() and so gets its own asset read from the embedded JSON.
            controller.MapList = MapList();
            controller.HealthLooseView = healthLoose;
            controller.heatmap = heatmap;
            controller.startAnimator = startMarker;
            controller.DebugButton = debugButton;
            // The control modes show with the debug button, in developer mode.
            Button(debugButton.transform, "Auto Run Mode").onClick.AddListener(controller.SetAutoRunMode);
            Button(debugButton.transform, "Classic Mode").onClick.AddListener(controller.SetClassicMode);
            Button(debugButton.transform, "Hold Mode").onClick.AddListener(controller.SetHoldMode);
            // The four lifecycle events are created empty. Only TimeOutLevel and the Next button
            // receive listeners in this method.
            controller.LevelLoaded = new UnityEvent();
            controller.LevelReloaded = new UnityEvent();
            controller.LevelStarted = new UnityEvent();
            controller.LooseLevel = new UnityEvent();
            // As the scene wires them: time-out freezes play behind the time-out view; the next button leaves the
            // completion view for the next map.
            controller.TimeOutLevel = new UnityEvent();
            controller.TimeOutLevel.AddListener(() => hud.TimeOut.gameObject.SetActive(true));
            // UnityEvent listeners run in the order they were added, so the time-out view is shown
            // before SetTimeScale(0) stops play.
            controller.TimeOutLevel.AddListener(() => controller.SetTimeScale(0));
            hud.Complete._nextButton.onClick.AddListener(() => hud.Complete.gameObject.SetActive(false));
            // In the same way, the completion view is hidden before NextLevel runs.
            hud.Complete._nextButton.onClick.AddListener(controller.NextLevel);
        }

        /// <summary>The booster panel shown before the first touch: one selector per booster.</summary>
        private static BoostersUIView BoostersPanel(Transform parent)
        {
            // The level's selectors use the names Gold, Trap and Armor, without the Booster suffix
            // of the home dialog. They have the same three types in the same order.
            var panel = Child(parent, "Booster Panel").AddComponent<BoostersUIView>();
            panel.gameObject.AddComponent<Animator>();
            panel.BoostersSelectors = new[]
            {
                HomeScene.Selector(panel.transform, "Gold", BoosterType.GOLD_ENABLE),
                HomeScene.Selector(panel.transform, "Trap", BoosterType.TRAP_DISABLE),
                HomeScene.Selector(panel.transform, "Armor", BoosterType.ARMOR_ENABLE),
            };
            return panel;
        }

        /// <summary>The loading overlay the game makes from Resources "LoadingView": progress bar and error message.</summary>
        private static GameObject LoadingView()
        {
            // The root itself carries the Canvas, LoadingScript, CanvasGroup and Animator.
            // progressBar is the Image on the Progress Bar child, and ErrorMessage is its label's
            // GameObject, created showing No connection.
            return Engine.Prefab(() =>
            {
                var root = new GameObject("LoadingView");
                root.AddComponent<Canvas>();
                var loading = root.AddComponent<LoadingScript>();
                loading.group = root.AddComponent<CanvasGroup>();
                root.AddComponent<Animator>();
                Label(root.transform, "Loading Text", "Loading...");
                var progress = Child(root.transform, "Progress");
                loading.progressBar = Child(progress.transform, "Progress Bar").AddComponent<Image>();
                loading.ErrorMessage = Label(root.transform, "Error Message", "No connection").gameObject;
                return root;
            });
        }

        /// <summary>
        /// This is the world-space counterpart of HomeScene's Image helper. It uses a
        /// SpriteRenderer, whose sprite is looked up by the object's name, for example Squirrel or
        /// Ghost.
        /// </summary>
        private static GameObject Sprite(Transform parent, string name)
        {
            var go = Child(parent, name);
            go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
            return go;
        }

        private static ParticleSystem Effect(Transform parent, string name)
        {
            return Child(parent, name).AddComponent<ParticleSystem>();
        }


        /// <summary>
        /// Every aim shares the Aims/Empty and Aims/Full sprites, keeps its Image on its own
        /// object, and starts with Active set to false.
        /// </summary>
        private static AimItem Aim(Transform parent, string name)
        {
            var aim = Child(parent, name).AddComponent<AimItem>();
            aim.image = aim.gameObject.AddComponent<Image>();
            aim.EmptySprite = Resources.Load<Sprite>("Aims/Empty");
            aim.FullSprite = Resources.Load<Sprite>("Aims/Full");
            aim.Active = false;
            return aim;
        }
    }
}
