// The home scene "Home" (the scene LoadingUI.GoHome loads) and the start menu "StartMenu" (the first screen), built in
// code from the game's own classes and wired as the scene files wire them: buttons call what the inspector had them
// call, private [SerializeField] fields are set through Wire. The dialogs start switched off under the DialogsLayer.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Base.Services.UI.View;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.Views.Boosters;
using Assets.Scripts.Game.UI.Views.GameLoop;
using Assets.Scripts.Game.UI.Views.KnowledgeBase;
using Assets.Scripts.Game.UI.Views.MainMenu;
using Assets.Scripts.Game.UI.Views.NotEnoughtMana;
using Assets.Scripts.Game.UI.Views.PopupWindow;
using Assets.Scripts.Game.UI.Views.Settings;
using Assets.Scripts.Game.UI.Views.Settings.More;
using Assets.Scripts.Game.UI.Views.StartMenu;
using Assets.Scripts.Game.UI.Views.Store;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using Assets.Scripts.Game.UI.Views.Store.Money;
using Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using static Example.Wire;

namespace Example
{
    /// <summary>
    /// Registers two scene builders with Engine, so each scene is assembled in code only when
    /// Engine runs its lambda. Build makes the map first (camera, MapController and the map
    /// objects), then a UI canvas whose UIController receives the main menu and a DialogsLayer.
    /// Every dialog builder takes that layer's transform and creates its window as a direct child
    /// of it. The loop in Build hides the windows made before it, and Store is made after the loop,
    /// so Store stays active. Store, Boosters, BoostersStoreDialog, Health, BoostersStore and
    /// Selector are internal so that LevelScene can build the same windows for its own dialog
    /// layer.
    /// </summary>
    public static class HomeScene
    {
        /// <summary>
        /// These are the scene keys passed to Engine.RegisterScene; loading a scene by either
        /// string runs the builder registered under it.
        /// </summary>
        public const string Name = "Home";
        public const string StartMenu = "StartMenu";

        /// <summary>
        /// This must run before either scene is loaded by name. Only lambdas are stored here, so no
        /// GameObject exists until Engine invokes one of them.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(Name, () => Build());
            Engine.RegisterScene(StartMenu, () => BuildStartMenu());
        }

        /// <summary>The first screen: Start goes home, the social button signs in to Facebook.</summary>
        private static void BuildStartMenu()
        {
            // No click listeners are attached here. StartMenuUIView only receives its two buttons
            // through private fields, so whatever the buttons do is decided inside that view.
            var ui = new GameObject("Start Menu");
            ui.AddComponent<Canvas>();
            var view = ui.AddComponent<StartMenuUIView>();
            // Field names are passed as strings, so the compiler does not catch a rename of
            // _startButton or _socialConnectButton in StartMenuUIView. The wiring would then no
            // longer match the field.
            Wire.Set(view, "_startButton", Button(ui.transform, "Start"));
            Wire.Set(view, "_socialConnectButton", Button(ui.transform, "Social Connect"));
        }

        private static void Build()
        {
            var map = Map();
            var ui = new GameObject("UI");
            ui.AddComponent<Canvas>();
            // UIController is added to the canvas root itself. MainMenu and DialogsLayer are plain
            // public fields assigned next, not fields wired by name.
            var controller = ui.AddComponent<UIController>();
            controller.MainMenu = MainMenu(ui.transform);
            // The Dialogs child carries the DialogsLayer. Its transform is the parent that every
            // dialog builder below uses, and the hide loop walks its direct children.
            controller.DialogsLayer = Child(ui.transform, "Dialogs").AddComponent<DialogsLayer>();
            var dialogs = controller.DialogsLayer.transform;
            Settings(dialogs);
            // The main menu must already exist here, because Boosters receives it to hook its Buy
            // Boosters button to the menu's OpenBoostersStore. LevelScene calls Boosters without a
            // menu, so that button is absent in the level.
            Boosters(dialogs, controller.MainMenu);
            BoostersStoreDialog(dialogs);
            Health(dialogs);
            KnowledgeBase(dialogs);
            GameLoop(dialogs);
            FacebookReward(dialogs);
            Popup(dialogs);
            NotEnoughMana(dialogs);
            LivesInbox(dialogs);
            // This switches off each direct child of the dialogs layer built so far, that is,
            // every window from Settings to LivesInbox. A window built after this loop keeps its
            // active state.
            foreach (Transform dialog in dialogs)
                dialog.gameObject.SetActive(false);
            // Saved open, so its boosters tab (the booster data every booster view reads) wakes with the scene.
            Store(dialogs);
            // The cutscene layer is built last under the canvas. Under Unity UI's sibling order,
            // it therefore draws in front of the main menu and the dialogs.
            CutScenes(ui.transform);
        }

        /// <summary>The home map: its camera, the map objects the quests repair, the start of a level.</summary>
        private static MapController Map()
        {
            // The camera sits at z = -10 and looks along +z, so map objects placed at z = 0 are in
            // view. An orthographic size of 5 shows 10 world units vertically.
            var cameraObject = new GameObject("Map Camera");
            // The MainCamera tag is what lets Camera.main find this camera.
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0, 0, -10);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            // MapCamera lives on the camera object and reaches the map only through map.camera
            // below.
            var mapCamera = cameraObject.AddComponent<MapCamera>();

            var root = new GameObject("Map");
            root.AddComponent<MapSceneScript>();
            var map = root.AddComponent<MapController>();
            map.camera = mapCamera;
            // The map objects are children of a node carrying MapObjectsContainer. Their positions
            // below are local to it and spread from x = -6 to 9 and from y = -4 to 2.
            var objects = Child(root.transform, "Map Objects");
            objects.AddComponent<MapObjectsContainer>();
            MapObject(objects.transform, "House", MapObjectEnum.House, -6, 2);
            MapObject(objects.transform, "Storage", MapObjectEnum.Storage, -3, -2);
            MapObject(objects.transform, "Fontain", MapObjectEnum.Fontain, 0, 0);
            MapObject(objects.transform, "Totem", MapObjectEnum.Totem, 3, 2);
            MapObject(objects.transform, "Besedka", MapObjectEnum.Besedka, 6, -2);
            MapObject(objects.transform, "Door", MapObjectEnum.Door, 9, 0);
            MapObject(objects.transform, "Leaf", MapObjectEnum.Leaf, -1, -3);
            MapObject(objects.transform, "Stick", MapObjectEnum.Stick, 2, -3);
            // Five litter items, as many as grow back (GarbageAppearance's maximum).
            MapObject(objects.transform, "Leaf 2", MapObjectEnum.Leaf, -4, -4);
            MapObject(objects.transform, "Stick 2", MapObjectEnum.Stick, 4, -4);
            MapObject(objects.transform, "Leaf 3", MapObjectEnum.Leaf, 7, -3);
            return map;
        }

        /// <summary>
        /// Each map object gets a View child with an Animator and a Highlight child stored as
        /// HighlightObject. The type field is what separates kinds: Leaf, Leaf 2 and Leaf 3 have
        /// different object names but all carry MapObjectEnum.Leaf.
        /// </summary>
        private static void MapObject(Transform parent, string name, MapObjectEnum type, float x, float y)
        {
            var go = Child(parent, name);
            // The position is local to the Map Objects container, with z = 0 so the map camera at
            // z = -10 sees the object.
            go.transform.localPosition = new Vector3(x, y, 0);
            var mapObject = go.AddComponent<MapObject>();
            mapObject.type = type;
            Child(go.transform, "View").AddComponent<Animator>();
            mapObject.HighlightObject = Child(go.transform, "Highlight");
        }

        /// <summary>The header (energy, coins, nuts, level) and the footer with the screens the main menu opens.</summary>
        private static MainMenuUIView MainMenu(Transform parent)
        {
            var go = Child(parent, "Main Menu");
            var view = go.AddComponent<MainMenuUIView>();
            // Header and Footer are public fields set directly. Every other reference in this
            // method reaches the view through Wire.Set by field name.
            view.Header = Child(go.transform, "Header");
            var header = view.Header.transform;
            var energy = Button(header, "Energy Button");
            // The click action comes from this listener. The Wire.Set call that follows only gives
            // the view a reference to the same button.
            energy.onClick.AddListener(view.OpenHealth);
            Wire.Set(view, "EnergyStoreButton", energy);
            Wire.Set(view, "Energy", Label(energy.transform, "Energy", ""));
            Wire.Set(view, "EnergyTimer", Label(energy.transform, "Energy Timer", ""));
            var bank = Button(header, "Coins Button");
            // The coins button passes false, and the footer's Boosters Shop button passes true.
            // These are the same flags the store's Coins Tab and Boosters Tab buttons pass to
            // Show.
            bank.onClick.AddListener(() => view.OpenShop(false));
            Wire.Set(view, "BankButton", bank);
            Wire.Set(view, "CoinsImage", Image(bank.transform, "Coin Icon"));
            Wire.Set(view, "Money", Label(bank.transform, "Coins", ""));
            var nuts = Button(header, "Nuts Button");
            // The nuts button and the footer's Tasks button both call OpenTaskManager, so two
            // routes lead to the same screen.
            nuts.onClick.AddListener(view.OpenTaskManager);
            Wire.Set(view, "NutsButton", nuts);
            Wire.Set(view, "NutsImage", Image(nuts.transform, "Nut Icon"));
            Wire.Set(view, "Nuts", Label(nuts.transform, "Nuts", ""));
            var level = Child(header, "Level");
            // The Level caption is a Localized label whose tag is Level. The number beside it is a
            // plain label that starts empty.
            Localized(level.transform, "Level Label", "Level");
            Wire.Set(view, "CurrentLevelText", Label(level.transform, "Level Number", ""));
            Wire.Set(view, "ZoomLabel", Label(header, "Zoom", ""));
            // All three debug buttons are children of this one Debug object, which the view
            // receives as DebugObject. Switching that object off hides all three together.
            var debug = Child(header, "Debug");
            Wire.Set(view, "DebugObject", debug);
            Button(debug.transform, "Zoom Limits").onClick.AddListener(view.ToggleZoomLimits);
            Button(debug.transform, "Texture Up").onClick.AddListener(view.IncTextureResolution);
            Button(debug.transform, "Texture Down").onClick.AddListener(view.DecTextureResolution);

            view.Footer = Child(go.transform, "Footer");
            var footer = view.Footer.transform;
            var play = Button(footer, "Play");
            play.onClick.AddListener(view.OpenBoosters);
            Wire.Set(view, "StartButton", play);
            var tasks = Button(footer, "Tasks");
            tasks.onClick.AddListener(view.OpenTaskManager);
            Wire.Set(view, "TasksButton", tasks);
            // The notification marker is a child of the Tasks button and starts inactive. Only the
            // view's TaskNotification field refers to it.
            view.TaskNotification = Child(tasks.transform, "Task Notification");
            view.TaskNotification.SetActive(false);
            Button(footer, "Boosters Shop").onClick.AddListener(() => view.OpenShop(true));
            Button(footer, "Help").onClick.AddListener(view.OpenGameLoopTutorial);
            var settings = Button(footer, "Settings");
            settings.onClick.AddListener(view.OpenSettings);
            Wire.Set(view, "SettingsButton", settings);
            // The lives inbox button hides itself until friends' requests wait.
            var inbox = Image(footer, "Inbox").AddComponent<InboxButton>();
            inbox.counterField = Label(inbox.transform, "Inbox Count", "");
            return view;
        }

        /// <summary>The store: the coin packs on one tab, the boosters on the other.</summary>
        internal static void Store(Transform dialogs)
        {
            // Both scenes call Store after their hide loop, so the store window is the one dialog
            // that starts active.
            var go = Child(dialogs, "Store");
            var store = go.AddComponent<StoreUIView>();
            var tabs = go.AddComponent<TabGroup>();
            Wire.Set(store, "tabs", tabs);
            Wire.Set(store, "_closeButton", Button(go.transform, "Store Close"));
            Button(go.transform, "Coins Tab").onClick.AddListener(() => store.Show(false));
            Button(go.transform, "Boosters Tab").onClick.AddListener(() => store.Show(true));

            var money = Child(go.transform, "Coin Packs").AddComponent<MoneyStore>();
            // Parent points back at the Coin Packs node itself, which is the same node the pack
            // buttons are created under.
            money.Parent = money.transform;
            // Each id serves three roles: the button's name, ShopItem.id, and the key into
            // Config.CoinsPurchases. That last lookup fills the pack's Value label, so every id
            // listed here must exist in that collection when the store is built.
            foreach (var pack in new[] { "gold_nano_pack", "gold_micro_pack", "gold_mini_pack", "gold_standart_pack", "gold_big_pack", "gold_extra_pack" })
            {
                var button = Button(money.transform, pack);
                var item = button.gameObject.AddComponent<ShopItem>();
                item.id = pack;
                item.Value = Label(button.transform, "Value", Config.CoinsPurchases[pack].ToString());
                item.Price = Label(button.transform, "Price", "");
                // The lambda captures the item of this iteration, because foreach variables are
                // fresh for each iteration in C#. Each button therefore buys its own pack, for
                // example gold_big_pack, rather than the last one in the list.
                button.onClick.AddListener(() => store.Buy(item.id));
            }
            Wire.Set(store, "_moneyStore", money);

            // The boosters tab is a booster choice: its view fills each booster's count and state when the tab first
            // shows, and one with none left opens its purchase at its price.
            var boosters = BoostersStore(Child(go.transform, "Booster Packs"));
            // One selector is made per BoosterData entry, using its name plus " Pack" and its
            // type. For example, the Gold entry becomes a button named Gold Pack with GOLD_ENABLE.
            // ToArray runs the Select at once, so the selectors exist before the store is wired.
            boosters.boostersUiView = boosters.gameObject.AddComponent<BoostersUIView>();
            boosters.boostersUiView.BoostersSelectors = boosters.BoostersDatas.Select(data => Selector(boosters.transform, data.name + " Pack", data.type)).ToArray();
            Wire.Set(store, "_boostersStore", boosters);
        }

        /// <summary>The settings window with its four tabs: settings, news, communities, more games.</summary>
        private static void Settings(Transform dialogs)
        {
            // The tab buttons pass indices 0 to 3 in the order settings, news, communities, more
            // games. This is also the order in which the four pages are built and wired below.
            var go = Child(dialogs, "Settings Window");
            var view = go.AddComponent<SettingsUIView>();
            Wire.Set(view, "tabs", go.AddComponent<TabGroup>());
            Wire.Set(view, "_close", Button(go.transform, "Settings Close"));
            Button(go.transform, "Settings Tab").onClick.AddListener(() => view.Show(0));
            Button(go.transform, "News Tab").onClick.AddListener(() => view.Show(1));
            Button(go.transform, "Communities Tab").onClick.AddListener(() => view.Show(2));
            Button(go.transform, "More Games Tab").onClick.AddListener(() => view.Show(3));

            var settings = Child(go.transform, "Settings Page").AddComponent<Settings>();
            // Music and Effects are built the same way. Each is a button carrying its switcher,
            // with an Off image child handed to the switcher's private _statusImage, and a click
            // that calls OnPress.
            var music = Button(settings.transform, "Music");
            var musicSwitch = music.gameObject.AddComponent<MusicSwitcher>();
            Wire.Set(musicSwitch, "_statusImage", Image(music.transform, "Music Off"));
            music.onClick.AddListener(musicSwitch.OnPress);
            var fx = Button(settings.transform, "Effects");
            var fxSwitch = fx.gameObject.AddComponent<FxSwitcher>();
            Wire.Set(fxSwitch, "_statusImage", Image(fx.transform, "Effects Off"));
            fx.onClick.AddListener(fxSwitch.OnPress);
            // The dropdown and its SettingsLanguageSwitch share one GameObject, and the switch
            // receives the dropdown through its dropDown field.
            var dropdown = Child(settings.transform, "Language").AddComponent<TMP_Dropdown>();
            dropdown.gameObject.AddComponent<SettingsLanguageSwitch>().dropDown = dropdown;
            // The dropdown's option list: English is option 0, Russian option 1.
            Button(dropdown.transform, "English").onClick.AddListener(() => dropdown.value = 0);
            // TMP_Dropdown raises onValueChanged only when the assigned index differs from the
            // current one. Picking the language already selected therefore changes nothing.
            Button(dropdown.transform, "Russian").onClick.AddListener(() => dropdown.value = 1);
            var notifications = Child(settings.transform, "Notifications").AddComponent<Toggle>();
            // isOn is assigned before the listener is attached, so the initial state read from
            // NotificationsManager does not itself call ChangeState. The listener ignores the new
            // value and only toggles the manager's state.
            notifications.isOn = NotificationsManager.IsActive;
            notifications.onValueChanged.AddListener(on => NotificationsManager.ChangeState());
            Wire.Set(view, "_settings", settings);

            Wire.Set(view, "_news", Child(go.transform, "News").AddComponent<News>());

            var communities = Child(go.transform, "Communities").AddComponent<Communities>();
            communities.parent = communities.transform;
            // The factory builds a template row whose root is made with a null parent: a button
            // carrying Comunity, an icon and a text. Communities receives the returned GameObject
            // as ComunityObject.
            communities.ComunityObject = Engine.Prefab(() =>
            {
                var button = Button(null, "Community");
                var community = button.gameObject.AddComponent<Comunity>();
                community.button = button;
                // Image returns the GameObject it made, so GetComponent fetches the Image
                // component that the helper added there.
                community.icon = Image(button.transform, "Icon").GetComponent<Image>();
                // Community rows use the legacy UnityEngine.UI.Text from TextLabel, because the
                // text field is typed as Text rather than as a TextMeshPro label.
                community.text = TextLabel(button.transform, "Text", "");
                return button.gameObject;
            });
            Wire.Set(view, "_communities", communities);

            var moreGames = Child(go.transform, "More Games").AddComponent<MoreGames>();
            moreGames.parent = moreGames.transform;
            // The more-games template follows the community pattern. It is a MoreGame with a
            // Banner image and a Play Game button, rooted with a null parent and handed over as
            // MoreGameObject.
            moreGames.MoreGameObject = Engine.Prefab(() =>
            {
                var game = Child(null, "More Game").AddComponent<MoreGame>();
                game.Banner = Image(game.transform, "Banner").GetComponent<Image>();
                game.PlayButton = Button(game.transform, "Play Game");
                return game.gameObject;
            });
            Wire.Set(view, "_moreGames", moreGames);
        }

        /// <summary>The booster selection before a level: one selector per booster and the play button (and, on the home screen, the booster store).</summary>
        internal static void Boosters(Transform dialogs, MainMenuUIView menu = null)
        {
            // These three selectors are listed with fixed types. The store's boosters tab instead
            // derives its selectors from BoostersStore's data list.
            var view = Child(dialogs, "Boosters").AddComponent<BoostersUIView>();
            view.HeaderText = Label(view.transform, "Boosters Header", "");
            view.CloseButton = Button(view.transform, "Boosters Close");
            view.PlayButton = Button(view.transform, "Play Level");
            view.BoostersSelectors = new[]
            {
                Selector(view.transform, "Gold Booster", BoosterType.GOLD_ENABLE),
                Selector(view.transform, "Trap Booster", BoosterType.TRAP_DISABLE),
                Selector(view.transform, "Armor Booster", BoosterType.ARMOR_ENABLE),
            };
            // menu defaults to null, which is how LevelScene calls this builder. The Buy Boosters
            // button is then simply not created.
            if (menu != null)
                Button(view.transform, "Buy Boosters").onClick.AddListener(menu.OpenBoostersStore);
        }

        internal static void BoostersStoreDialog(Transform dialogs)
        {
            // Name and description are Localized labels created with an empty tag. The booster
            // data carries description tags such as @Booster.Gold.Description.
            var view = Child(dialogs, "Booster Purchase").AddComponent<BoostersStoreUIView>();
            view.CloseButton = Button(view.transform, "Booster Purchase Close");
            view.BuyButton = Button(view.transform, "Buy Booster");
            view.BoosterIcon = Image(view.transform, "Booster Icon").GetComponent<Image>();
            view.PriceText = Label(view.transform, "Booster Price", "");
            view.NameText = Localized(view.transform, "Booster Name", "");
            view.boosterDescriptionText = Localized(view.transform, "Booster Description", "");
        }

        internal static void Health(Transform dialogs)
        {
            var view = Child(dialogs, "Energy Dialog").AddComponent<HealthUIView>();
            view.CountText = Label(view.transform, "Energy Count", "");
            // TimerText is a child of TimerContainer, so switching the container off also hides
            // the timer text.
            view.TimerContainer = Child(view.transform, "Next Energy");
            view.TimerText = Label(view.TimerContainer.transform, "Next Energy Timer", "");
            view.CloseButton = Button(view.transform, "Energy Close");
            var buy = Button(view.transform, "Refill Energy");
            // The price text is set once here from HealthPrice. The label is not kept in any
            // field, so nothing else in this method refers to it again.
            Label(buy.transform, "Refill Price", RaceForNuts.Health.HealthPrice.ToString());
            buy.onClick.AddListener(view.BuyHealth);
        }

        /// <summary>The quest list: one row per quest made from the row prefab.</summary>
        private static void KnowledgeBase(Transform dialogs)
        {
            var go = Child(dialogs, "Quests");
            var view = go.AddComponent<KnowledgeBaseUiView>();
            Wire.Set(view, "tabs", go.AddComponent<TabGroup>());
            Wire.Set(view, "_close", Button(go.transform, "Quests Close"));
            var list = Child(go.transform, "Quest List");
            // The private _tabs array holds only the Quest List transform, and that same transform
            // is also _questsParent.
            Wire.Set(view, "_tabs", new Component[] { list.transform });
            Wire.Set(view, "_questsParent", list.transform);
            // The factory returns a GameObject, and GetComponent pulls its QuestItemView off it.
            // That component, not the GameObject, is what gets wired as _questItem.
            Wire.Set(view, "_questItem", Engine.Prefab(() =>
            {
                var item = Child(null, "Quest").AddComponent<QuestItemView>();
                item.Text = Label(item.transform, "Quest Text", "");
                item.Price = Label(item.transform, "Quest Price", "");
                item.CompleteButton = Button(item.transform, "Complete Quest");
                item.CompletedMark = Child(item.transform, "Quest Done");
                return item.gameObject;
            }).GetComponent<QuestItemView>());
        }

        /// <summary>The game-loop tutorial: three slides.</summary>
        private static void GameLoop(Transform dialogs)
        {
            // The slides are the labels' GameObjects, kept in display order. Their English text is
            // fixed here, with no localization tag.
            var view = Child(dialogs, "Game Loop").AddComponent<GameLoopUIView>();
            view.Slides = new[]
            {
                Label(view.transform, "Slide 1", "Play levels to earn coins and nuts").gameObject,
                Label(view.transform, "Slide 2", "Spend nuts on quests to restore the forest").gameObject,
                Label(view.transform, "Slide 3", "Energy refills over time").gameObject,
            };
            view.NextButton = Button(view.transform, "Next Slide");
            view.CloseButton = Button(view.transform, "Game Loop Close");
        }

        private static void FacebookReward(Transform dialogs)
        {
            var view = Child(dialogs, "Facebook Reward").AddComponent<FacebookRewardDialog>();
            // The amount is read once from Config.FacebookLinkReward and shown with a leading plus
            // sign. For example, a reward of 50 shows as +50.
            Label(view.transform, "Facebook Reward Text", "+" + Config.FacebookLinkReward);
            Button(view.transform, "Take Reward").onClick.AddListener(view.TakeReward);
        }

        /// <summary>The generic popup: header, body and one button per action.</summary>
        private static void Popup(Transform dialogs)
        {
            // Header and body use the legacy Text type. Events gets its own transform as Parent
            // and receives a button template whose EventButton holds that button.
            var view = Child(dialogs, "Popup").AddComponent<PopupWindowUIVIew>();
            view.header = TextLabel(view.transform, "Popup Header", "");
            view.TextField = TextLabel(view.transform, "Popup Text", "");
            view.events = Child(view.transform, "Popup Buttons").AddComponent<Events>();
            view.events.Parent = view.events.transform;
            view.events.EventButtonObject = Engine.Prefab(() =>
            {
                var button = Button(null, "Popup Button");
                button.gameObject.AddComponent<EventButton>().Button = button;
                return button.gameObject;
            });
        }

        private static void NotEnoughMana(Transform dialogs)
        {
            // ButtonText is a child label of the Continue button and starts as Play. ContinueImage
            // is whatever Image the Continue button's own GameObject carries.
            var view = Child(dialogs, "Not Enough Energy").AddComponent<NotEnoughtManaView>();
            view.HeaderText = Label(view.transform, "Not Enough Energy Header", "Not enough energy");
            view.NutsCountText = Label(view.transform, "Not Enough Energy Nuts", "");
            view.BodyText = Label(view.transform, "Not Enough Energy Text", "");
            view.CloseButton = Button(view.transform, "Not Enough Energy Close");
            view.ContinueButton = Button(view.transform, "Continue");
            view.ButtonText = Label(view.ContinueButton.transform, "Continue Text", "Play");
            view.ContinueImage = view.ContinueButton.GetComponent<Image>();
        }

        /// <summary>The lives inbox: one row per friend's request, made from the accept or the answer prefab.</summary>
        private static void LivesInbox(Transform dialogs)
        {
            var view = Child(dialogs, "Lives Inbox").AddComponent<LifeRequestsInbox>();
            view.ItemsParent = Child(view.transform, "Lives List").transform;
            // Both templates come from the same factory and differ only in the name of their
            // action button. Either button calls PerformAction on its row.
            view.AcceptPrefab = LivesItem("Accept Life");
            view.SendPrefab = LivesItem("Send Life");
            Button(view.transform, "Send All").onClick.AddListener(view.SendAll);
            Button(view.transform, "Lives Inbox Close").onClick.AddListener(view.Close);
        }

        /// <summary>
        /// Each call passes a new factory to Engine.Prefab. Its only parameter, action, names the
        /// row's single button.
        /// </summary>
        private static LifeRequestItem LivesItem(string action)
        {
            return Engine.Prefab(() =>
            {
                var item = Child(null, "Life Request").AddComponent<LifeRequestItem>();
                item.photo = Image(item.transform, "Friend Photo").GetComponent<Image>();
                item.nameField = Label(item.transform, "Friend Name", "");
                item.messageField = Label(item.transform, "Friend Message", "");
                Button(item.transform, action).onClick.AddListener(item.PerformAction);
                return item.gameObject;
            }).GetComponent<LifeRequestItem>();
        }

        /// <summary>The layer the cutscenes play on: a click on it skips to the next line.</summary>
        private static void CutScenes(Transform parent)
        {
            // The Image makes the whole layer a Unity UI graphic, so pointer clicks on it land on
            // the layer object that carries CutSceneLayer.
            var layer = Child(parent, "Cutscene Layer");
            layer.AddComponent<Image>();
            layer.AddComponent<CutSceneLayer>();
            // The cutscene actor's Animator, actor image, map image and message label are all
            // children of the layer or sit on the Cutscene object itself.
            var actor = Child(layer.transform, "Cutscene").AddComponent<CutSceneActorScript>();
            actor.animator = actor.gameObject.AddComponent<Animator>();
            actor.animator.AddTriggerEvent("Skip", "UpdateMessageText");
            actor.actorImage = Image(actor.transform, "Actor").GetComponent<Image>();
            actor.mapImage = Image(actor.transform, "Cutscene Map").GetComponent<Image>();
            actor.messageField = Label(actor.transform, "Message", "");
        }

        internal static BoostersStore BoostersStore(GameObject go)
        {
            // All three boosters cost 300 and load both of their icons from Resources under
            // Boosters/. The list order Gold, Trap, Armor also fixes the order of the store tab's
            // selectors built from it.
            var store = go.AddComponent<BoostersStore>();
            store.BoostersDatas = new List<BoosterData>
            {
                new BoosterData { name = "Gold", type = BoosterType.GOLD_ENABLE, Price = 300, Icon = Resources.Load<Sprite>("Boosters/Gold"),
                    iconInStore = Resources.Load<Sprite>("Boosters/Gold In Store"), localizeBoosterDescriptionTag = "@Booster.Gold.Description" },
                new BoosterData { name = "Trap", type = BoosterType.TRAP_DISABLE, Price = 300, Icon = Resources.Load<Sprite>("Boosters/Trap"),
                    iconInStore = Resources.Load<Sprite>("Boosters/Trap In Store"), localizeBoosterDescriptionTag = "@Booster.Trap.Description" },
                new BoosterData { name = "Armor", type = BoosterType.ARMOR_ENABLE, Price = 300, Icon = Resources.Load<Sprite>("Boosters/Armor"),
                    iconInStore = Resources.Load<Sprite>("Boosters/Armor In Store"), localizeBoosterDescriptionTag = "@Booster.Armor.Description" },
            };
            return store;
        }

        /// <summary>
        /// Every booster selector in the home dialog, the store tab and the level panel comes from
        /// here. The Mark image's sprite is looked up under the name Mark, while the in-stock and
        /// out-of-stock sprites are passed to the selector for it to use.
        /// </summary>
        internal static BoosterUIView Selector(Transform parent, string name, BoosterType type)
        {
            var button = Button(parent, name);
            var selector = button.gameObject.AddComponent<BoosterUIView>();
            selector.bType = type;
            selector.countText = Label(button.transform, "Count", "");
            selector.selectedIcon = Child(button.transform, "Selected");
            selector.InStockMarkSprite = Image(button.transform, "Mark");
            selector.MarkSpriteInStock = Resources.Load<Sprite>("Boosters/InStock");
            selector.MarkSpriteOutOfStock = Resources.Load<Sprite>("Boosters/OutOfStock");
            button.onClick.AddListener(selector.SelectBooster);
            return selector;
        }

        /// <summary>
        /// The sprite is looked up in Resources under the same string as the object's name. For
        /// example, Coin Icon asks for a resource named Coin Icon.
        /// </summary>
        private static GameObject Image(Transform parent, string name)
        {
            var go = Child(parent, name);
            go.AddComponent<Image>().sprite = Resources.Load<Sprite>(name);
            return go;
        }

        /// <summary>
        /// Here tag is the LocalizeText tag, not the displayed text; the label itself starts empty.
        /// </summary>
        private static TextMeshProUGUI Localized(Transform parent, string name, string tag)
        {
            var label = Label(parent, name, "");
            label.gameObject.AddComponent<LocalizeText>().LocalizationTag = tag;
            return label;
        }

        /// <summary>
        /// This builds a legacy Text for fields typed as Text, whereas Label returns the
        /// TextMeshPro label used everywhere else.
        /// </summary>
        private static Text TextLabel(Transform parent, string name, string text)
        {
            var label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
