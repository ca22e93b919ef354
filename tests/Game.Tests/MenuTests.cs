/*
 * Loads the example's start and home scenes and drives the home screen through named buttons,
 * checking what the screen shows and what the services record. The header is checked against
 * resource values as they change; the settings, boosters, tutorial, quests, energy dialog, popups
 * and zoom are each opened and closed. Saved state is tested across an Engine.Reset followed by
 * pointing the persistent data path back at DataPath, so that the next load reads the same save.
 * Subscriptions and bindings return an Action that undoes them, and that Action is called before
 * the asserts so that only the steps under test are counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Base.Services.Event;
using Assets.Scripts.Game.UI.ViewModels.MainMenu;
using Assets.Scripts.Game.UI.Views.KnowledgeBase;
using Assets.Scripts.Game.UI.Views.MainMenu;
using Assets.Scripts.Game.UI.Views.NotEnoughtMana;
using Assets.Scripts.Game.UI.Views.PopupWindow;
using Assets.Scripts.Game.UI.Views.Settings;
using Assets.Scripts.Game.UI.Views.Settings.More;
using Assets.Scripts.NewSystem;
using Example;
using Facebook.Unity;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The home screen as the example's scenes build it: the main menu, its screens, the start menu.</summary>
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Registers the example's scenes, loads one by name and waits a frame, because a scene
        /// loaded this way only becomes active on the following frame.
        /// </summary>
        private static void Load(string scene)
        {
            Scenes.Register();
            SceneManager.LoadScene(scene);
            Frames(1);
        }

        /// <summary>
        /// The player's resources held by the database instance; setting a value here is what the
        /// header bindings react to.
        /// </summary>
        private static ResourcesData Resources
        {
            get { return DataBase.instance.ResourcesData; }
        }

        [Fact]
        public void TheHeaderShowsTheResourcesAndFollowsTheirChanges()
        {
            // The start scene is loaded first so the gold value exists to be set before the home
            // screen reads it; digits are grouped with spaces, so 1234567 shows as "1 234 567".
            Load(Scenes.First);
            Resources.Gold.Value = 1234567;
            Load(HomeScene.Name);
            // A new player's energy is full in 10 min 5 s: 2 points, the next one in 5 s.
            Assert.Equal("2", Text("Energy"));
            Assert.Matches("^0:0[0-5]$", Text("Energy Timer"));
            Assert.Equal("1 234 567", Text("Coins"));
            Assert.Equal("26", Text("Nuts"));
            Assert.Equal("1", Text("Level Number"));

            Resources.Nuts.Value = 3;
            Resources.Level.Value = 2;
            Resources.Gold.Value += 1000;
            Assert.Equal("3", Text("Nuts"));
            Assert.Equal("2", Text("Level Number"));
            Assert.Equal("1 235 567", Text("Coins"));

            // Spending one energy point takes the header from 2 to 1, and the timer still shows
            // the wait for the next point.
            GlobalRequest.Request(new TrySpendHealthRequest());
            Frames(1);
            Assert.Equal("1", Text("Energy"));
            Assert.Matches("^0:0[0-5]$", Text("Energy Timer"));

            // The energy dialog refills for gold; the header shows the energy full.
            Click("Energy Button");
            Assert.Equal("1", Text("Energy Count"));
            // Refilling charges gold: 1 235 567 becomes 1 234 867, so the refill cost 700 here,
            // and the energy jumps to its maximum of 5 with the timer showing "Full".
            Click("Refill Energy");
            Assert.Equal("5", Text("Energy"));
            Assert.Equal("Full", Text("Energy Timer"));
            Assert.Equal("1 234 867", Text("Coins"));
            Click("Energy Close");
            Assert.Null(Find("Energy Dialog"));

            // Spent from full, the timer counts down the refill again.
            GlobalRequest.Request(new TrySpendHealthRequest());
            Frames(1);
            Assert.Equal("4", Text("Energy"));
            // The timer is now matched as any minutes and two-digit seconds, since it is counting
            // down a full refill again.
            Assert.Matches("^[0-9]+:[0-5][0-9]$", Text("Energy Timer"));
        }

        [Fact]
        public void TheMainMenuOpensSettingsOnATabTheBoostersAndTheTutorialAndEachCloses()
        {
            Load(HomeScene.Name);
            // Opening another tab replaces the page that was shown, so "Settings Page" and "News"
            // are never present at the same time.
            Click("Settings");
            Assert.NotNull(Find("Settings Page"));
            Assert.Null(Find("News"));
            Click("News Tab");
            Assert.NotNull(Find("News"));
            Assert.Null(Find("Settings Page"));
            Click("Settings Close");
            Assert.Null(Find("Settings Window"));

            Click("Play");
            Assert.Equal("Level 1", Text("Boosters Header"));
            Click("Boosters Close");
            Assert.Null(Find("Boosters"));

            // The tutorial has three slides; the third Next Slide closes it, which removes "Game
            // Loop".
            Click("Help");
            Assert.NotNull(Find("Slide 1"));
            Click("Next Slide");
            Assert.Null(Find("Slide 1"));
            Assert.NotNull(Find("Slide 2"));
            Click("Next Slide");
            Click("Next Slide");
            Assert.Null(Find("Game Loop"));
        }

        [Fact]
        public void AnOpenQuestIsCompletedForItsNutsTheMapTurnsToItTheCutsceneFollowsAndTheNextQuestOpens()
        {
            Load(HomeScene.Name);
            int opened = 0;
            // Counts QuestListOpened events only while the Tasks button is clicked; calling stop
            // unsubscribes so later opens are not counted.
            Action stop = GlobalEventBus.Subscribe<QuestListOpened>(e => opened++);
            Click("Tasks");
            stop();
            Assert.Equal(1, opened);
            var row = Assert.Single(Find("Quest List").GetComponentsInChildren<QuestItemView>());
            Assert.Equal("Rebuild the house inside Old Oak", row.Text.text);
            Assert.Equal("1", row.Price.text);

            // The nut icon clones fly to the counter while the header already shows 26 − 1 = 25;
            // after 2.5 s the icons are gone and the stored value matches the header.
            Click("Complete Quest");
            Frames(10);
            Assert.NotNull(Find("Nut Icon(Clone)"));
            Assert.Equal("25", Text("Nuts"));
            Seconds(2.5f);
            Assert.Null(Find("Nut Icon(Clone)"));
            Assert.Equal(25, Resources.Nuts.Value);
            Assert.Equal("25", Text("Nuts"));
            Assert.Null(Find("Quests"));
            // The quest with index 0 is saved as completed, the map camera has moved, and after a
            // further 2.2 s the cutscene message appears.
            Assert.Equal(new List<int> { 0 }, PersistentStorage.data.CompletedQuests);
            Approx.Equal(new Vector3(-6, 2, -10), Find("Map Camera").transform.position);
            Seconds(2.2f);
            Assert.StartsWith("Nice! But Old Oak has lost all of its leaves", Text("Message"));

            // One nut does not pay for the next quest (2 nuts): nothing happens.
            Resources.Nuts.Value = 1;
            Click("Tasks");
            var rows = Find("Quest List").GetComponentsInChildren<QuestItemView>();
            Assert.Equal(new[] { "Rebuild the house inside Old Oak", "Make Old Oak green again" }, rows.Select(r => r.Text.text));
            Assert.True(rows[0].CompletedMark.activeSelf);
            Assert.False(rows[0].CompleteButton.gameObject.activeSelf);
            Click("Complete Quest");
            Seconds(2f);
            Assert.Equal(1, Resources.Nuts.Value);
            Assert.NotNull(Find("Quests"));
            // Two seconds later the nuts are unchanged, the list is still open and the second
            // quest is not completed.
            Assert.False(GlobalRequest.Request<QuestsController.QuestsRequest>().quests[1].completed.Value);
        }

        [Fact]
        public void WithNoQuestLeftTheTasksButtonShowsTheToBeContinuedCutscene()
        {
            Load(Scenes.First);
            // Marks 14 quests as completed and saves them; the reset and the restored data path
            // make the home screen load from that save.
            PersistentStorage.data.CompletedQuests.AddRange(Enumerable.Range(0, 14));
            PersistentStorage.Save();
            Engine.Reset();
            Application.SetPersistentDataPath(DataPath);
            Load(HomeScene.Name);
            Click("Tasks");
            Assert.Null(Find("Quests"));
            Assert.Equal("That's all for now!", Text("Message"));
            // With no quest left, Tasks opens no list and shows the closing cutscene instead; the
            // actor image is checked by its sprite name.
            Assert.Equal("9", Find("Actor").GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void CoinAndNutAnimationsMoveTheCountersThenPutThemBack()
        {
            Load(Scenes.First);
            Load(HomeScene.Name);
            var money = new List<int>();
            var nuts = new List<int>();
            // Bind records every value the money counter takes until stop is called.
            Action stop = MainMenuViewModel.instance.Money.Bind(money.Add);
            bool earned = false;
            // Thirty coins in bulks of 10 give 3 flying icons, and the counter steps through 10,
            // 20 and 30 before returning to the stored gold, which is still 0 because the
            // animation credits nothing.
            GlobalRequest.Request(new AniamateCoinsEarn { amount = 30, bulkSize = 10, onComplete = () => earned = true });
            Frames(5);
            Assert.Equal(3, Find("Coins Button").GetComponentsInChildren<Transform>().Count(t => t.name == "Coin Icon(Clone)"));
            Seconds(1f);
            Assert.True(earned);
            Assert.Equal(new[] { 10, 20, 30, 0 }, money);
            Assert.Equal("0", Text("Coins"));

            // No onComplete given: the nuts still fly and the counter comes back.
            stop += MainMenuViewModel.instance.Nuts.Bind(nuts.Add);
            // Spending 2 nuts shows 25 and then 24 while they fly, then returns to the stored 26,
            // because the animation does not take them.
            GlobalRequest.Request(new AniamateNutsSpend { amount = 2, target = new Vector3(100, 100, 0) });
            Seconds(2f);
            Assert.Equal(new[] { 25, 24, 26 }, nuts);
            Assert.Equal("26", Text("Nuts"));

            // A watched ad: 150 coins fly in bulks of 10; crediting them is the sender's job.
            money.Clear();
            GlobalEventBus.Send(new AdsRewardEvent());
            Seconds(1.5f);
            stop();
            // The ad reward plays 150 coins as 15 steps of 10 and then returns the counter to 0.
            Assert.Equal(Enumerable.Range(1, 15).Select(i => i * 10).Concat(new[] { 0 }), money);
        }

        [Fact]
        public void TheSettingsSwitchesAndLanguageShowTheirStateAndAreKept()
        {
            Load(HomeScene.Name);
            Click("Settings");
            Assert.Null(Find("Music Off"));
            Click("Music");
            // A looping effect is started before Effects is switched off, so the test checks that
            // an effect already playing is muted as well as any later one.
            var stopRun = SoundService.Instance.PlayLoop(SimpleAudio.GetClip(ClipType.Run), 0f, 1f, AudioLayer.Player);
            Click("Effects");
            Assert.True(SoundService.Instance.GetComponent<AudioSource>().mute); // a playing effect goes quiet
            stopRun();
            Assert.NotNull(Find("Music Off"));
            Assert.NotNull(Find("Effects Off"));
            Assert.False(SoundService.Instance.MusicState);
            Click("Russian");
            Click("Settings Close");
            Click("Play");
            // The language choice is applied to screens opened later, as the boosters header shows
            // in Russian.
            Assert.Equal("Уровень 1", Text("Boosters Header"));

            // After a reset the home screen reads the saved switches and language: music and
            // effects stay off and the dropdown is on entry 1, the Russian one.
            Engine.Reset();
            Application.SetPersistentDataPath(DataPath);
            Load(HomeScene.Name);
            Assert.Equal("Уровень", Text("Level Label"));
            Click("Settings");
            Assert.NotNull(Find("Music Off"));
            Assert.NotNull(Find("Effects Off"));
            Assert.Equal(1, Find("Language").GetComponent<TMP_Dropdown>().value);
            Click("English");
            Click("Music");
            Assert.Null(Find("Music Off"));
            Assert.Equal(SystemLanguage.English, LocalizationDB.currentLanguage);
        }

        [Fact]
        public void TheCommunityLinksAndMoreGamesBannersAreBuiltFromTheirLists()
        {
            Load(HomeScene.Name);
            Click("Settings");
            Click("Communities Tab");
            var clicked = new List<string>();
            // Initialize builds one link per entry, in list order, with its text; clicking the
            // second link runs only that entry's action.
            Find("Communities").GetComponent<Communities>().Initialize(new List<ComunityData>
            {
                new ComunityData { Text = "Facebook", action = () => clicked.Add("facebook") },
                new ComunityData { Text = "VK", action = () => clicked.Add("vk") },
            });
            var links = Find("Communities").GetComponentsInChildren<Comunity>();
            Assert.Equal(new[] { "Facebook", "VK" }, links.Select(c => c.text.text));
            PointerInput.Click(links[1].gameObject);
            Click("More Games Tab");
            var banner = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            Find("More Games").GetComponent<MoreGames>().Initialize(new List<MoreGameData>
            {
                new MoreGameData { Image = banner, action = () => clicked.Add("game") },
            });
            // The banner is created here so Assert.Same can prove that the built item shows this
            // exact sprite.
            Assert.Same(banner, Find("More Game(Clone)/Banner").GetComponent<UnityEngine.UI.Image>().sprite);
            Click("Play Game");
            // The log holds only the two clicks, in order, so each list's actions are run only
            // when their own button is clicked.
            Assert.Equal(new[] { "vk", "game" }, clicked);
        }

        [Fact]
        public void TheStartMenuSignsInThenGoesToTheHomeScreen()
        {
            Load(Scenes.First);
            int linked = 0;
            // Counts link events to check that three presses of Social Connect link the account
            // exactly once.
            Action stop = GlobalEventBus.Subscribe<FBLinkEvent>(e => linked++);
            Click("Social Connect"); // no account on the device: the login is cancelled
            Assert.Null(PersistentStorage.data.FaceBookId);
            // With a user id set on the FB host the next press signs in and stores the id.
            FB.Host.UserId = "1001";
            Click("Social Connect");
            Click("Social Connect"); // already signed in
            stop();
            Assert.Equal(1, linked);
            Assert.Equal("1001", PersistentStorage.data.FaceBookId);

            Click("Start");
            // Start shows a loading view that has gone by the time the home scene is active, one
            // second later.
            Seconds(1f);
            Assert.Equal(HomeScene.Name, SceneManager.GetActiveScene().name);
            Assert.Null(Find("LoadingView(Clone)"));
            Click("Take Reward"); // the home screen rewards the linked account once
            Assert.Equal("1 000", Text("Coins"));
        }

        [Fact]
        public void ThePopupBuildsItsButtonsAndTheNotEnoughEnergyPopupClosesOrAsksToPlay()
        {
            Load(Scenes.First);
            // Spends every energy point before the home screen loads, so the play request made
            // later is refused.
            for (int i = 0; i < Config.HealthCount; i++)
                GlobalRequest.Request(new TrySpendHealthRequest());
            Load(HomeScene.Name);
            var log = new List<string>();
            var popup = Dialogs.Show<PopupWindowUIVIew>();
            popup.Initialize("Header", "Body", new List<Action> { () => log.Add("first"), () => log.Add("second") });
            Assert.Equal("Header", popup.header.text);
            Assert.Equal("Body", popup.TextField.text);
            var buttons = popup.GetComponentsInChildren<EventButton>();
            Assert.Equal(2, buttons.Length);
            // Clicking the second of the two built buttons runs only the second action.
            PointerInput.Click(buttons[1].gameObject);
            Assert.Equal(new[] { "second" }, log);

            var energy = Dialogs.Show<NotEnoughtManaView>();
            energy.OnClose = () => log.Add("closed");
            energy.OnContinue = () => log.Add("continued");
            // Continue calls OnContinue and also asks to play; with no energy that request opens
            // the energy dialog, and closing the popup calls OnClose.
            Click("Continue"); // no energy left: the map answers the play request with the energy dialog
            Assert.NotNull(Find("Energy Dialog"));
            Click("Not Enough Energy Close");
            Assert.Null(Find("Not Enough Energy"));
            Assert.Equal(new[] { "second", "continued", "closed" }, log);
        }

        [Fact]
        public void APinchZoomsTheMapWithinItsLimitsAndTheMenuShowsTheZoom()
        {
            Load(HomeScene.Name);
            var camera = Find("Map Camera").GetComponent<Camera>();
            var centre = new Vector2(640, 360);
            // The zoom text is 5 divided by the camera size: a pinch whose last two arguments have
            // a ratio of 50/40 takes the size from 5 to 4, which shows as %125.
            Program.Pinch(centre, 40, 50);
            Assert.Equal(4f, camera.orthographicSize, 3);
            Assert.Equal("%125", Text("Zoom"));
            // A ratio of 200/50 would give a size of 1, but the lower limit holds it at 3, shown
            // as %166.
            Program.Pinch(centre, 50, 200);
            Assert.Equal(3f, camera.orthographicSize, 3);
            Assert.Equal("%166", Text("Zoom"));
            // With the limits switched off, a ratio of 100/50 halves the size from 3 to 1.5, shown
            // as %333; the second click switches the limits back on.
            Click("Zoom Limits");
            Program.Pinch(centre, 50, 100);
            Click("Zoom Limits");
            Assert.Equal(1.5f, camera.orthographicSize, 3);
            Assert.Equal("%333", Text("Zoom"));
        }

        [Fact]
        public void TheTextureButtonsAndTheNotificationsToggleDoTheirJobs()
        {
            Load(HomeScene.Name);
            // One step up and two steps down leave the texture limit at 1.
            Click("Texture Up");
            Click("Texture Down");
            Click("Texture Down");
            Assert.Equal(1, QualitySettings.masterTextureLimit);
            Click("Settings");
            Click("Notifications");
            // The state is captured between the two clicks, so one assert checks that the first
            // click turned notifications off in both the manager and the save, and that the second
            // turned them on again.
            var off = !NotificationsManager.IsActive.Value && !PersistentStorage.data.NotificationState;
            Click("Notifications");
            Assert.True(off && NotificationsManager.IsActive.Value);
        }
    }
}
