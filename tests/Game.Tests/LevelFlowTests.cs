/*
 * Plays whole levels end to end. Each test saves a level number and a life count to persistent
 * storage, loads the level scene and waits for its map, then drives the run with simulated
 * touches, button clicks and direct moves of the player onto named map objects. The helpers chain
 * in that order: StartLevel saves and loads, StartPlay gives the first touch that ends the start
 * pause, and PutPlayerOn and Complete collect items. The asserts then read the level's UI, timer,
 * resources and saved data. The constructor resets the level controller's static best-run fields
 * so no ghost run carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Game.UI.Views.Boosters;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using Assets.Scripts.Game.UI.Views.Store;
using Example;
using RaceForNuts;
using RaceForNuts.Objects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>A level played in the example's level scene "TestScene" on the maps of the game's map list.</summary>
    public class LevelFlowTests : EngineTest
    {
        /// <summary>
        /// The level's controller, found after each StartLevel. Tests that go through a reload look
        /// up the new controller themselves, because this reference then points at a destroyed
        /// object.
        /// </summary>
        private SceneController level;

        public LevelFlowTests()
        {
            // The best run is kept across scene loads in static fields: each test starts without one.
            foreach (var name in new[] { "ghostPath", "ghostFinished" })
            {
                // If the name no longer matches a private static field, GetField returns null and
                // the constructor throws a NullReferenceException before any test runs.
                var field = typeof(SceneController).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
                // Value-type fields get a new default instance and reference-type fields get null,
                // so both the recorded path and the finished flag are cleared whatever their
                // types.
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }

        private static ResourcesData Resources
        {
            get { return DataBase.instance.ResourcesData; }
        }

        private static int Lives
        {
            // Counts the entries of the health data. The tests read 5 when lives are full and 4
            // after one is spent.
            get { return Resources.Health.Value.Data.Count; }
        }

        private PlayerScript Player
        {
            get { return level.player; }
        }

        /// <summary>Saves the player's level and lives (full: 5) for the game to read at its start; registers the example's scenes.</summary>
        private static void Save(int number, int lives)
        {
            // Loads first so that only the level and health change and other saved values are
            // written back as they were.
            PersistentStorage.Load();
            var saved = PersistentStorage.data.Resources;
            saved.Level.Value = number;
            // The health time is set (5 − lives) × 300 seconds ahead, minus one second. With 5
            // lives that is one second in the past, with 4 lives 299 seconds ahead, with 0 lives
            // 1499 seconds ahead.
            saved.Health.Value = new Health(DateTime.UtcNow.AddSeconds((5 - lives) * 300 - 1), 0, 300);
            PersistentStorage.Save();
            Scenes.Register();
        }

        /// <summary>Starts the level scene and waits for the map.</summary>
        private void StartLevel(int number, int lives = 5)
        {
            Save(number, lives);
            SceneManager.LoadScene(LevelScene.Name);
            // One second lets the level scene load its map before the controller is looked up.
            Seconds(1);
            level = Object.FindObjectOfType<SceneController>();
        }

        /// <summary>A finger held on the strip that steers right (the first touch), or lifted.</summary>
        private static void Touch(bool down)
        {
            // The finger stays Stationary for as long as it is held, and lifting sets no touches
            // at all.
            if (down)
                Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(400, 360), phase = TouchPhase.Stationary });
            else
                Input.SetTouches();
        }

        private void StartPlay()
        {
            // Holding the steering strip for three frames counts as the first touch that ends the
            // start pause. The extra frame after lifting lets the release be handled before the
            // test goes on.
            Touch(true);
            Frames(3);
            Touch(false);
            Frames(1);
        }

        /// <summary>The player put on the map's object of that name (the nth of them) for a few physics steps.</summary>
        private void PutPlayerOn(string name, int index = 0)
        {
            // Indexes the matches in hierarchy order, so index picks the nth object of that name;
            // an index past the last match throws.
            var target = MapObjects(name)[index];
            Player.transform.position = target.transform.position;
            // Three frames give the triggers at the new spot time to fire.
            Frames(3);
        }

        private GameObject[] MapObjects(string name)
        {
            // Searches only the first root object of the current map scene, including inactive
            // children, matching the name exactly.
            return level.currentMap.Value.GetRootGameObjects()[0].GetComponentsInChildren<Transform>(true)
                .Where(t => t.name == name).Select(t => t.gameObject).ToArray();
        }

        /// <summary>Takes the map's mana and its nut (with the coins given first): the level completes.</summary>
        private void Complete(params int[] coins)
        {
            // Follows the order of the full run test: coins, then the mana, then the nut. The 1.5
            // s wait lets the completion view come up.
            foreach (var coin in coins)
                PutPlayerOn("Coin", coin);
            PutPlayerOn("Mana");
            PutPlayerOn("Nut");
            Seconds(1.5f);
        }

        /// <summary>The heat map file written for the map.</summary>
        private string HeatMap(string map)
        {
            // Throws if the game wrote no heat map for that map under the data path.
            return System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "Heatmaps", map + ".json"));
        }

        private static bool Active(Component view)
        {
            // Uses activeInHierarchy, so a view under an inactive parent counts as hidden.
            return view.gameObject.activeInHierarchy;
        }

        [Fact]
        public void StartPutsThePlayerAtTheStartPausedAndTheFirstTouchStartsPlay()
        {
            StartLevel(1);
            // Level 1 plays Map1. At the start the player stands near (2, 0.5), paused, with none
            // of five coins taken, the nut aim unfilled, the first mana aim shown but unfilled and
            // the second hidden.
            Assert.Equal("Map1", level.currentMap.Value.name);
            Approx.Equal(new Vector3(2, 0.5f), Player.transform.position, 0.05f);
            Assert.True(Player.Pause);
            Assert.Equal("0/5", level.coins.label.text);
            Assert.False(level.aims.Nut.Active);
            Assert.True(level.aims.Mana[0].gameObject.activeSelf && !level.aims.Mana[0].Active);
            Assert.False(level.aims.Mana[1].gameObject.activeSelf);
            var bee = MapObjects("Bee")[0].transform;
            var beeAt = bee.position;
            // One second with no touch must leave the 60 s timer full and the bee where it was,
            // with the start prompt still animating.
            Seconds(1);
            Assert.Equal(60f, level._timer.timeLeft);
            Assert.Equal(beeAt, bee.position);
            Assert.True(level.startAnimator.GetBool("Active"));

            // The held touch is the first touch. After one second the timer has lost roughly a
            // second, with slack for frame timing.
            Touch(true);
            Seconds(1);
            Assert.False(Player.Pause);
            Assert.InRange(level._timer.timeLeft, 58f, 59.5f);
            Assert.NotEqual(beeAt, bee.position);
            Assert.False(level.startAnimator.GetBool("Active"));
            // The held finger steers right, carrying the player past x 4 from its start near x 2.
            Assert.True(Player.transform.position.x > 4f);
            Touch(false);
        }

        [Fact]
        public void PlayingThroughCountsCoinsFillsAimsAndCompletesWithRewardsSaved()
        {
            StartLevel(5);
            Assert.Equal("Map2", level.currentMap.Value.name);
            var finished = new List<LevelFinishedEvent>();
            // Subscribe returns the action that removes the handler. It is called once the level
            // is over so the handler does not outlive the test.
            var unsubscribe = GlobalEventBus.Subscribe<LevelFinishedEvent>(e => finished.Add(e));
            StartPlay();
            PutPlayerOn("Coin", 0);
            PutPlayerOn("Coin", 1);
            // Two of the map's four coins are taken.
            Assert.Equal("2/4", level.coins.label.text);
            PutPlayerOn("Mana");
            Seconds(1.5f);
            Assert.True(level.aims.Mana[0].Active);
            PutPlayerOn("Nut");
            Seconds(1.5f);
            unsubscribe();

            var e = Assert.Single(finished);
            // Earnings are 10 for completing, 100 for time and 20 for the two coins at 10 each,
            // 130 in all. These match the four texts on the completion view.
            Assert.Equal(10 + 100 + 20, e.CoinsEarned);
            Assert.Equal(1, e.NutsEarned);
            Assert.False(e.HealthReturned);
            Assert.True(level.aims.Nut.Active);
            var complete = level.UI.Complete;
            Assert.True(Active(complete));
            Assert.Equal(new[] { "10", "100", "20", "130" },
                new[] { complete.completeCoinsText, complete.timeCoinsText, complete.collectedCoinsText, complete.totalCoinsText }.Select(t => t.text));
            Assert.False(complete.lifeReward.activeSelf);
            // The completion view stops game time.
            Assert.Equal(0f, Time.timeScale);
            // Level 5 moves on to 6. The totals hold both in memory and after reloading the saved
            // data, so completing the level saves them.
            Assert.Equal((130, 27, 6), (Resources.Gold.Value, Resources.Nuts.Value, Resources.Level.Value));
            PersistentStorage.Load();
            Assert.Equal((130, 27, 6), (PersistentStorage.data.Resources.Gold.Value, PersistentStorage.data.Resources.Nuts.Value, PersistentStorage.data.Level));
            Assert.Equal(PersistentStorage.TutorialStep.Complete, PersistentStorage.data.TutorialStep); // the first level past the tutorial
        }

        [Theory]
        [InlineData(4, 5)]
        [InlineData(5, 4)]
        public void NextLevelLoadsTheNextMapWithItsOwnTimeSpendingALifeUnlessTutorial(int levelBeforeNext, int livesAfter)
        {
            StartLevel(1);
            // Two trap boosters are stocked, so using one leaves "1" on its selector.
            PersistentStorage.data.SetBoostersCount(BoosterType.TRAP_DISABLE, 2);
            var finished = new List<LevelFinishedEvent>();
            var unsubscribe = GlobalEventBus.Subscribe<LevelFinishedEvent>(e => finished.Add(e));
            // The trap booster freezes the map's trap at the first touch.
            Click("Trap");
            StartPlay();
            // Level 1's trap is the bee, and its collider is switched off.
            Assert.False(MapObjects("Bee")[0].GetComponent<Collider2D>().enabled);
            var trap = level.UI.Boosters.BoostersSelectors.Single(selector => selector.bType == BoosterType.TRAP_DISABLE);
            Assert.Equal("1", trap.countText.text); // the panel shows the count left, the used booster unmarked
            Assert.False(trap.selectedIcon.activeSelf);
            // Complete(0) takes only the first coin, so the collected coins come to 10.
            Complete(0);
            unsubscribe();
            // The heat map of the finished map holds its nut point.
            Assert.Matches("\"e\":\\[(\\d+,){4}1,", HeatMap("Map1"));
            // A tutorial level gives no time coins and gives the life back.
            Assert.Equal(10 + 10, finished.Single().CoinsEarned);
            Assert.True(finished.Single().HealthReturned);
            Assert.Equal("0", level.UI.Complete.timeCoinsText.text);
            Assert.True(level.UI.Complete.lifeReward.activeSelf);
            // The tutorial level still advances the saved level to 2, and the tutorial step stays
            // None.
            Assert.Equal(2, Resources.Level.Value);
            Assert.Equal(PersistentStorage.TutorialStep.None, PersistentStorage.data.TutorialStep);

            // The theory rewrites the current level before Next. With 4 the next level is still a
            // tutorial level and lives stay at 5. With 5 it is past the tutorial and costs one
            // life, leaving 4.
            Resources.Level.Value = levelBeforeNext;
            Click("Next");
            // Two seconds cover the map swap. The scene count minus the level scene being one
            // means Map1 was unloaded and only Map2 is loaded beside it.
            Seconds(2);
            Assert.False(Active(level.UI.Complete));
            Assert.Equal("Map2", level.currentMap.Value.name);
            Assert.Equal(1, SceneManager.sceneCount - 1);
            Assert.Equal(livesAfter, Lives);
            // Map2 has its own 45 s timer and four coins, where Map1 has 60 s and five.
            Assert.Equal(45f, level._timer.timeLeft);
            Assert.Equal("0/4", level.coins.label.text);
            Approx.Equal(new Vector3(2, 0.5f), Player.transform.position, 0.05f);
            Assert.True(Player.gameObject.activeSelf && Player.Pause);
            // The first map's run is no ghost here; the second map finds its own trap and writes its own heat map.
            Assert.False(level.ghost.gameObject.activeSelf);
            Click("Trap");
            StartPlay();
            // Map2's trap is a saw.
            Assert.False(MapObjects("Saw")[0].GetComponent<Collider2D>().enabled);
            Complete();
            Assert.Matches("\"e\":\\[(\\d+,){4}1,", HeatMap("Map2"));
            // The last tutorial level leaves the tutorial as it is; the first level past it completes it.
            Assert.Equal(levelBeforeNext == 4 ? PersistentStorage.TutorialStep.None : PersistentStorage.TutorialStep.Complete, PersistentStorage.data.TutorialStep);
        }

        [Fact]
        public void InDeveloperModeTheModeButtonsSwitchTheControlsAndARespawnInAutoRunShowsTheBoosters()
        {
            Save(5, 5);
            SceneManager.LoadScene(Scenes.First);
            Frames(1);
            Debuging.DebugConsole.DeveloperMode = true; // as the debug console's corner taps on the start menu turn it on
            StartLevel(5);
            Click("Auto Run Mode");
            // A swipe to the right is the first touch: the squirrel runs on by itself.
            foreach (var (phase, x) in new[] { (TouchPhase.Began, 400f), (TouchPhase.Moved, 800f), (TouchPhase.Ended, 800f) })
            {
                // One frame per phase, moving from x 400 to x 800 at the same height.
                Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, 360), phase = phase });
                Frames(1);
            }
            Input.SetTouches();
            Seconds(0.5f);
            // Half a second of auto run takes the player from near x 2 to between 5 and 10 with no
            // finger down.
            Assert.InRange(Player.transform.position.x, 5f, 10f);
            // After the player passes the checkpoint, Restart is chosen from the settings. Three
            // seconds later the respawned player stands paused and the boosters panel's Show flag
            // is raised.
            PutPlayerOn("CheckPoint");
            Click("Settings");
            Click("Restart");
            Seconds(3);
            Assert.True(Player.Pause && level.UI.Boosters.GetComponent<Animator>().GetBool("Show"));
            // The mode buttons swap the player's controller at once, with no frame waited between
            // click and assert.
            Click("Hold Mode");
            Assert.IsType<PlayerControllerTapRun>(Player.controller);
            Click("Classic Mode");
            Assert.IsType<PlayerControllerManual>(Player.controller);
        }

        [Fact]
        public void NextLevelAfterTheLastMapGoesHomeBehindTheLoadingView()
        {
            // Registers a Home scene holding one empty object, so going home needs nothing more to
            // load.
            Engine.RegisterScene("Home", () => new GameObject("Home Screen"));
            StartLevel(5);
            StartPlay();
            Complete();
            // Level 5's map is the last in the list, so Next leads home. After one second the
            // loading view is up; two seconds later Home is active and the loading view is hidden
            // and deactivated.
            Click("Next");
            Seconds(1);
            Assert.True(LoadingScript.instance.IsVisible);
            Seconds(2);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.False(LoadingScript.instance.IsVisible);
            Assert.False(LoadingScript.instance.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(1, 5)]
        [InlineData(5, 4)]
        public void DeathSpendsALifeUnlessTutorialAndRespawnsOnAReloadedMapOrAtTheLastCheckpoint(int number, int livesAfter)
        {
            // Level 1 is a tutorial level and keeps its life, so lives stay at 5. Level 5 spends
            // one, leaving 4.
            StartLevel(number);
            StartPlay();
            PutPlayerOn("Coin");
            Player.Kill();
            // The lose-life view shows 1.2 s after the kill, and three more seconds bring the
            // respawn.
            Seconds(1.2f);
            Assert.True(level.HealthLooseView.activeSelf);
            Seconds(3);
            Assert.Equal(livesAfter, Lives);
            // With no checkpoint passed, the map is reloaded. The taken coin is back, the counter
            // starts again at 0 and the player is at the start.
            Assert.False(MapObjects("Coin")[0].GetComponent<CoinScript>().taken);
            Assert.StartsWith("0/", level.coins.label.text);
            Approx.Equal(new Vector3(2, 0.5f), Player.transform.position, 0.05f);
            Assert.True(Player.Pause && !Player.IsDead);

            StartPlay();
            PutPlayerOn("CheckPoint");
            // The checkpoint's x is read here to bound the respawn spot.
            var checkpoint = MapObjects("CheckPoint")[0].transform.position.x;
            PutPlayerOn("Coin");
            Player.Kill();
            Seconds(4.2f);
            // Past the tutorial the second death spends another life, so lives go 5, 4, 3. Level 1
            // stays at 5.
            Assert.Equal(number == 1 ? 5 : 3, Lives);
            Assert.InRange(Player.transform.position.x, checkpoint - 0.2f, checkpoint + 0.2f);
            // The camera's fade is back to 0 once the respawn is over.
            Assert.Equal(0f, level.cameraScript.Fade);
        }

        [Fact]
        public void DeathAfterTwoSnapshotCheckpointsRestoresTheMapOfTheLastOne()
        {
            StartLevel(5);
            // Turns the map's checkpoint into a snapshot checkpoint. A second one goes under the
            // same parent at local (29, 1.5) with a 1 by 3 trigger box, so the run passes the
            // first and then the second.
            MapObjects("CheckPoint")[0].GetComponent<CheckPoint>().type = CheckPointType.Snapshot;
            var second = MapObjects("CheckPoint")[0].transform.parent.gameObject;
            var go = new GameObject("Second CheckPoint");
            go.transform.SetParent(second.transform, false);
            go.transform.localPosition = new Vector3(29, 1.5f);
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1, 3);
            box.isTrigger = true;
            go.AddComponent<CheckPoint>().type = CheckPointType.Snapshot;
            StartPlay();
            PutPlayerOn("CheckPoint");
            // Coin 3 is taken between the two checkpoints. Restoring from the second snapshot
            // keeps it taken.
            PutPlayerOn("Coin", 3);
            PutPlayerOn("Second CheckPoint");
            Player.Kill();
            Seconds(4.2f);
            Assert.True(MapObjects("Coin")[3].GetComponent<CoinScript>().taken);
            // The player respawns within 0.2 of x 29, at the second checkpoint.
            Assert.InRange(Player.transform.position.x, 28.8f, 29.2f);
        }

        [Fact]
        public void TheGhostReplaysTheRunRecordedBeforeADeath()
        {
            StartLevel(5);
            // There is no ghost before any death.
            Assert.False(level.ghost.gameObject.activeSelf);
            // Half a second of held touch is the recorded run. The player's x at the kill is where
            // the replay should end.
            Touch(true);
            Seconds(0.5f);
            Touch(false);
            var reached = Player.transform.position.x;
            Player.Kill();
            Seconds(4);
            Assert.True(level.ghost.gameObject.activeSelf);
            var path = new List<float>();
            // The ghost's x is sampled over 120 frames. It must never decrease, shown by the
            // sorted list equalling the recorded one, and must finish within half a unit behind
            // the spot of the death.
            for (int i = 0; i < 120; i++)
            {
                Frames(1);
                path.Add(level.ghost.transform.position.x);
            }
            Assert.Equal(path.OrderBy(x => x), path);
            Assert.InRange(path.Last(), reached - 0.5f, reached);
        }

        [Fact]
        public void DeathWithNoLifeLeftLosesWithTheBoostersDialogAndRetryOpensTheEnergyDialog()
        {
            // With lives: 0 the health time is saved 1499 s ahead, so no life is left.
            StartLevel(5, lives: 0);
            StartPlay();
            Player.Kill();
            Seconds(2);
            // The loss view shows the level's name, and a boosters view has been opened as a
            // dialog under a DialogsLayer.
            Assert.True(Active(level.UI.Looser));
            Assert.Equal("Level 5", level.UI.Looser.Header.text);
            Assert.Contains(Object.FindObjectsOfType<BoostersUIView>(), view => view.transform.parent.GetComponent<DialogsLayer>() != null);
            // The timer stays stopped behind the loss view.
            Seconds(1);
            // 45 is Map2's full time.
            Assert.Equal(45f, level._timer.timeLeft);

            // Retry with no lives opens the energy view showing 0. The level controller stays the
            // same one, so nothing is reloaded.
            Click("Retry");
            var energy = Object.FindObjectOfType<HealthUIView>();
            Assert.True(energy != null);
            Assert.Equal("0", energy.CountText.text);
            Assert.Same(level, Object.FindObjectOfType<SceneController>());
        }

        [Fact]
        public void RetryAfterALossSpendsALifeAndReloadsTheLevelBehindTheLoadingView()
        {
            StartLevel(5);
            StartPlay();
            // Leaves 0.5 s on the timer, so one second runs it out and brings up the time-out
            // view.
            level._timer.AddTime(-44.5f);
            Seconds(1);
            // Closing the time-out view without paying loses the level.
            Click("Time Out Close");
            Assert.True(Active(level.UI.Looser));

            Click("Retry");
            // Retry spends one of the five lives at once, before the reload that happens behind
            // the loading view.
            Assert.Equal(4, Lives);
            Assert.True(LoadingScript.instance.IsVisible);
            Seconds(2);
            var reloaded = Object.FindObjectOfType<SceneController>();
            // Unity's == reports the old controller as null once its scene is unloaded, and a new
            // controller has taken its place.
            Assert.True(level == null && reloaded != null);
            Assert.Equal("Map2", reloaded.currentMap.Value.name);
            Assert.False(Active(reloaded.UI.Looser));
            Assert.False(LoadingScript.instance.IsVisible);
        }

        [Fact]
        public void TimeOutIsPaidWithGoldOrALifeOrLost()
        {
            StartLevel(5);
            StartPlay();
            level._timer.AddTime(-44.5f);
            Seconds(1);
            // The time-out view stops game time.
            Assert.True(Active(level.UI.TimeOut));
            Assert.Equal(0f, Time.timeScale);

            // Without the gold the store opens over the time-out view.
            Click("Pay");
            Assert.True(Object.FindObjectOfType<StoreUIView>() != null);
            Assert.True(Active(level.UI.TimeOut));
            Click("Store Close");

            // With 200 gold the time price is taken and the view closes. Time runs again at 0.9,
            // the play speed seen throughout these tests.
            Resources.Gold.Value = 200;
            Click("Pay");
            Assert.False(Active(level.UI.TimeOut));
            Assert.Equal(200 - Config.GameTimePrice, Resources.Gold.Value);
            Assert.Equal(0.9f, Time.timeScale);
            Assert.True(level.UI.Arcade.TimerContainer.activeSelf);
            Seconds(1);
            // One more second later the timer reads between 43 and 44.5.
            Assert.InRange(level._timer.timeLeft, 43f, 44.5f);

            // A second time-out is paid with a life, so lives go from 5 to 4. The timer reads
            // between 44 and 45 right after.
            level._timer.AddTime(-44.5f);
            Seconds(1);
            Click("Pay Life");
            Assert.False(Active(level.UI.TimeOut));
            Assert.True(level.UI.Arcade.TimerContainer.activeSelf);
            Assert.Equal(4, Lives);
            Assert.InRange(level._timer.timeLeft, 44f, 45f);

            // A third time-out, closed without paying, ends in the loss view.
            level._timer.AddTime(-45f);
            Seconds(1);
            Click("Time Out Close");
            Assert.False(Active(level.UI.TimeOut));
            Assert.True(Active(level.UI.Looser));
        }

        [Fact]
        public void PauseResumeRestartAndHome()
        {
            StartLevel(5);
            // Paused and resumed before the first touch, the game runs on and still waits for that touch.
            Click("Settings");
            Assert.True(Active(level.UI.Pause));
            Assert.Equal(0f, Time.timeScale);
            Click("Resume");
            Assert.False(Active(level.UI.Pause));
            // Resume brings time back to 0.9, but the player is still paused and waiting for the
            // first touch.
            Assert.Equal(0.9f, Time.timeScale);
            Assert.True(Player.Pause);

            StartPlay();
            Click("Settings");
            // Pausing during play freezes the timer for a full second.
            var left = level._timer.timeLeft;
            Seconds(1);
            Assert.Equal(left, level._timer.timeLeft);
            Assert.True(Player.Pause);
            Click("Resume");
            Seconds(1);
            Assert.True(level._timer.timeLeft < left);
            Assert.False(Player.Pause);

            // Moves the player away from the start so that Restart can be seen putting it back.
            Player.transform.position = new Vector3(8, 0.5f);
            Click("Settings");
            Click("Restart");
            Seconds(3);
            Assert.False(Active(level.UI.Pause));
            // Restarting costs a life.
            Assert.Equal(4, Lives);
            Approx.Equal(new Vector3(2, 0.5f), Player.transform.position, 0.05f);

            Click("Settings");
            // Going home from the pause view passes through the loading view and arrives on Home
            // with the time scale back at 1.
            Click("Pause Home");
            Assert.True(LoadingScript.instance.IsVisible);
            Seconds(3);
            Assert.Equal(HomeScene.Name, SceneManager.GetActiveScene().name);
            Assert.False(LoadingScript.instance.IsVisible);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheHomeSceneStartsALevelForALifeOnPlayOrPlayRequest()
        {
            Save(5, 5);
            SceneManager.LoadScene(HomeScene.Name);
            Seconds(1);
            // PlayButtonPressed spends the life before any loading, so Lives reads 4 right after
            // the call.
            Object.FindObjectOfType<MapSceneScript>().PlayButtonPressed();
            Assert.Equal(4, Lives);
            Seconds(2);
            level = Object.FindObjectOfType<SceneController>();
            Assert.Equal("Map2", level.currentMap.Value.name);
            Assert.False(LoadingScript.instance.IsVisible);

            SceneManager.LoadScene(HomeScene.Name);
            Seconds(1);
            // A health time 5 × 300 s ahead leaves no life, near what Save writes for 0 lives.
            Resources.Health.Value = new Health(DateTime.UtcNow.AddSeconds(5 * 300), 0, 300);
            // The play request then fails, opens the energy view and leaves the player on Home.
            Assert.False(GlobalRequest.Request(new PlayRequest()).result);
            Assert.True(Object.FindObjectOfType<HealthUIView>() != null);
            Assert.Equal(HomeScene.Name, SceneManager.GetActiveScene().name);
        }
    }
}
