/*
 * Tests level-wide services in a simulated engine: camera bounds and follow, the heat map file,
 * boosters applied at the first touch, a slow-motion zone, visual-scripting toggles, the debug
 * console and the coin spawner. Some tests load the level scene through StartLevel, which also
 * stores the player in the inherited player field that later assertions read. Others build objects
 * inside Engine.Build and set private fields with Wire.Set. Time only moves through Frames,
 * Seconds and Until, so each assertion depends on how much was stepped before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using Assets.Scripts.GameV2.Objects.Enemy;
using Example;
using RaceForNuts;
using RaceForNuts.Objects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The level's camera, heat map, boosters in play, slow-motion zone, visual-scripting toggles, coin spawner, debug
    /// console and error log.
    /// </summary>
    public class LevelServicesTests : PlayfieldTest
    {
        /// <summary>The example's level scene with its first map ready, the player waiting for the first touch.</summary>
        private SceneController StartLevel()
        {
            // Scenes are registered before loading, and one frame is stepped because LoadScene
            // only completes on a later frame, so FindObjectOfType would otherwise find nothing.
            Scenes.Register();
            SceneManager.LoadScene(LevelScene.Name);
            Frames(1);
            var controller = Object.FindObjectOfType<SceneController>();
            // Until polls frame by frame and returns false if the condition never holds, so the
            // test fails here rather than sending input while the fade still covers the view.
            Assert.True(Until(() => controller.currentMap != null && controller.cameraScript.Fade == 0));
            // Stores the player in the inherited field so later checks such as player.isImmortal
            // and player.transform refer to this level's player.
            player = controller.player;
            return controller;
        }

        /// <summary>
        /// A press and a release one frame apart at a screen point; each tap steps two frames.
        /// </summary>
        private static void Tap(float x, float y)
        {
            Input.SetMousePosition(new Vector3(x, y, 0));
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Frames(1);
        }

        /// <summary>A clockwise outline from offset to offset + size, so CameraBounds keeps its inside.</summary>
        private static CameraBounds Outline(Vector2 offset, float width, float height)
        {
            // Points are offsets from the transform, so the outline spans offset to offset +
            // (width, height); the order (0,0), (0,h), (w,h), (w,0) runs clockwise with y up, and
            // the circular loop closes the last corner back to the first.
            var bounds = new GameObject("Map").AddComponent<CameraBounds>();
            bounds.transform.position = offset;
            bounds.Loop = RaceForNuts.Objects.LoopType.Circular;
            foreach (var p in new[] { Vector2.zero, new Vector2(0, height), new Vector2(width, height), new Vector2(width, 0) })
                bounds.points.Add(new PathNode { position = p });
            return bounds;
        }

        [Fact]
        public void CameraBoundsPushesACircleInsideAwayFromTheEdgesOnly()
        {
            // The outline spans x 100 to 160 and y 0 to 30 with radius 2: x = 101 is 1 from the
            // left edge and moves to 102, y = 29.5 is 0.5 below the top and moves to 28, and the
            // centre point is left alone.
            var bounds = Outline(new Vector2(100, 0), 60, 30);
            Approx.Equal(new Vector2(102, 15), bounds.CorrectPosition(new Vector2(101, 15), 2));
            Approx.Equal(new Vector2(130, 28), bounds.CorrectPosition(new Vector2(130, 29.5f), 2));
            Approx.Equal(new Vector2(130, 15), bounds.CorrectPosition(new Vector2(130, 15), 2));
            // Only the kept side is corrected: a point outside stays where it is.
            Approx.Equal(new Vector2(95, 15), bounds.CorrectPosition(new Vector2(95, 15), 2));
        }

        [Fact]
        public void CameraFollowsInsideTheBoundsShowsThemAllAndFadesOnUnscaledTime()
        {
            // These locals are filled inside the build so the camera gets its target and fader as
            // it is created; bounds are assigned only afterwards.
            GameCameraScript cam = null;
            Transform target = null;
            CameraBounds bounds = null;
            Engine.Build(() =>
            {
                target = new GameObject("Player").transform;
                target.position = new Vector3(2, 15, 0);
                bounds = Outline(Vector2.zero, 60, 30);
                var go = new GameObject("Camera");
                go.transform.position = new Vector3(0, 0, -10);
                go.AddComponent<Camera>();
                cam = go.AddComponent<GameCameraScript>();
                cam.target = target;
                cam.fader = new GameObject("Fade").AddComponent<CanvasGroup>();
            });
            var view = cam.GetComponent<Camera>();
            cam.bounds = bounds;
            cam.CenterTarget();
            // Size 5 on a 16:9 screen: the view reaches 5 * 16 / 9 from its centre, kept off the left edge.
            Approx.Equal(new Vector3(5 * 16f / 9f, 15, -10), cam.transform.position);
            // At (45, 10) the 16:9 view with size 5 reaches about 8.9 sideways and 5 vertically,
            // so it fits inside 0..60 by 0..30 and is not corrected; after 0.1 s the camera is
            // only partway there, and after 2 s more it is within 0.01.
            target.position = new Vector3(45, 10, 0);
            Seconds(0.1f);
            Assert.InRange(cam.transform.position.x, 10f, 40f);
            Seconds(2f);
            Approx.Equal(new Vector3(45, 10, -10), cam.transform.position, 0.01f);
            // Show-all frames the whole 60 by 30 outline around its centre (30, 15); width is the
            // tighter side, so the size is the half-width 30 divided by 16/9, about 16.9, which
            // also covers the half-height 15.
            cam.ShowAllMode = true;
            Frames(1);
            Approx.Equal(new Vector3(30, 15, -10), cam.transform.position);
            Assert.Equal(30f / (16f / 9f), view.orthographicSize, 3);
            // Leaving show-all puts the size back to 5 on the next frame.
            cam.ShowAllMode = false;
            Frames(1);
            Assert.Equal(5f, view.orthographicSize);

            // Fade 1 turns the fader object on; with timeScale 0 the fade still moves, falling
            // about 0.2 in 0.1 s, so it runs on unscaled time and stops exactly at the 0.5 target.
            cam.Fade = 1;
            Assert.True(cam.fader.gameObject.activeSelf);
            Time.timeScale = 0;
            cam.FadeTo(0.5f);
            Seconds(0.1f);
            Assert.InRange(cam.Fade, 0.75f, 0.85f);
            Seconds(0.2f);
            Assert.Equal(0.5f, cam.Fade);
            Assert.Equal(0.5f, cam.fader.alpha);
            // Fading to 0 not only clears the alpha but also switches the fader object off.
            cam.FadeTo(0);
            Seconds(0.3f);
            Assert.Equal(0f, cam.Fade);
            Assert.False(cam.fader.gameObject.activeSelf);
        }

        [Fact]
        public void TheHeatMapOfAFinishedMapIsWrittenToTheDataFolder()
        {
            // Holding D runs the player right past x = 10.5, then one touch begins and ends on
            // consecutive frames; SetTouches with no touches clears the list so no touch stays
            // down.
            StartLevel();
            Input.SetKey(KeyCode.D, true);
            Assert.True(Until(() => player.transform.position.x >= 10.5f));
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(1000, 300), phase = TouchPhase.Began });
            Frames(1);
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(1000, 300), phase = TouchPhase.Ended });
            Frames(1);
            Input.SetTouches();
            // The file is named after the map and written under DataPath/Heatmaps, and the test
            // waits up to 6 s for it.
            var file = System.IO.Path.Combine(DataPath, "Heatmaps", "Map1.json");
            Assert.True(Until(() => System.IO.File.Exists(file), 6f));
            Input.SetKey(KeyCode.D, false);
            var json = System.IO.File.ReadAllText(file);
            // The JSON opens with the map name and the version from Config.Version.
            Assert.StartsWith("{\"mapName\":\"Map1\", \"version\":" + Config.Version + ",", json);
            // Cells along the run, each with its counts of the seven event kinds.
            Assert.True(json.Split("\"p\":[").Length > 10, json);
            Assert.Matches("\"e\":\\[\\d+(,\\d+){6}\\]", json);
        }

        [Fact]
        public void SelectedBoostersAreAppliedAtTheFirstTouchAndTakenFromTheStock()
        {
            var controller = StartLevel();
            // Stock is 2, 1 and 1; after one of each is spent the only count left at 1 is the
            // trap's, which the last step of this test spends.
            PersistentStorage.data.SetBoostersCount(BoosterType.TRAP_DISABLE, 2);
            PersistentStorage.data.SetBoostersCount(BoosterType.GOLD_ENABLE, 1);
            PersistentStorage.data.SetBoostersCount(BoosterType.ARMOR_ENABLE, 1);
            // The coin is a prefab, so the spawner instantiates copies of it as children.
            var coin = Engine.Prefab(() =>
            {
                var go = new GameObject("Coin");
                go.AddComponent<CoinScript>();
                return go;
            }).GetComponent<CoinScript>();
            GameObject trap = null, freeze = null;
            CoinsSpawner spawner = null;
            foreach (var mapTrap in GameObject.FindGameObjectsWithTag("Trap"))
                mapTrap.tag = "Untagged"; // the booster picks a trap at random: here, the one built below
            // The trap is a tagged box at (20, 1) with an enemy component, a "Sprites" child and
            // an inactive "FreezeSprite" child, which are the parts the trap booster is checked to
            // switch.
            Engine.Build(() =>
            {
                trap = Box("Saw", new Vector2(20, 1), Vector2.one, true);
                trap.tag = "Trap";
                trap.AddComponent<BaseEnemy>();
                new GameObject("Sprites").transform.SetParent(trap.transform);
                freeze = new GameObject("FreezeSprite");
                freeze.transform.SetParent(trap.transform);
                freeze.SetActive(false);
                spawner = new GameObject("Coin Points").AddComponent<CoinsSpawner>();
                // Three spawn points at x 25, 26 and 27; with no coin counts set this spawner
                // places no coin of its own, as the next check shows.
                Wire.Set(spawner, "_spawnPoints", Enumerable.Range(0, 3).Select(i => Box("Point", new Vector2(25 + i, 1), Vector2.one).transform).ToList());
                Wire.Set(spawner, "_coin", coin);
            });
            Assert.Empty(spawner.GetComponentsInChildren<CoinScript>());
            // The HUD's booster panel: a tap on each selector.
            foreach (var selector in controller.UI.Boosters.BoostersSelectors)
                PointerInput.Click(selector.gameObject);
            // After a tap on each selector, armor is checked to be selected.
            Assert.True(BoostersManager.Instance.IsSelected(BoosterType.ARMOR_ENABLE));
            int updates = 0;
            // Subscribe returns the delegate that removes the handler, which is called once the
            // first touch is over so only that touch's updates are counted.
            var unsubscribe = GlobalEventBus.Subscribe<BoostersUpdated>(e => updates++);
            // Five frames with boosters selected but no touch: armor is not yet applied.
            Frames(5);
            Assert.False(player.isImmortal);

            // Holding D for three frames is the first touch; it freezes the trap, puts a coin on
            // each of the three points, makes the player immortal, raises exactly one update for
            // all boosters and clears the armor selection.
            Input.SetKey(KeyCode.D, true);
            Frames(3);
            Input.SetKey(KeyCode.D, false);
            unsubscribe();
            Assert.False(trap.GetComponent<Collider2D>().enabled);
            Assert.False(trap.GetComponent<BaseEnemy>().enabled);
            Assert.True(freeze.activeSelf);
            Assert.False(trap.transform.Find("Sprites").gameObject.activeSelf);
            Assert.Equal(3, spawner.GetComponentsInChildren<CoinScript>().Length);
            Assert.True(player.isImmortal);
            Assert.Equal(1, updates);
            Assert.False(BoostersManager.Instance.IsSelected(BoosterType.ARMOR_ENABLE));
            // One of each was taken, and the stock is saved.
            new DataBase();
            Assert.Equal(new[] { 0, 1, 0 }, PersistentStorage.data.BoostersCount);
            // A respawn's first touch applies nothing again.
            controller.Restart();
            // After the restart the test waits up to 5 s for the fade before touching again.
            Assert.True(Until(() => controller.cameraScript.Fade == 0, 5f));
            Input.SetKey(KeyCode.D, true);
            Frames(3);
            Input.SetKey(KeyCode.D, false);
            Assert.Equal(new[] { 0, 1, 0 }, PersistentStorage.data.BoostersCount);
            // On a map without a trap the trap booster is spent without effect.
            trap.tag = "Untagged";
            // Selecting and applying through the manager skips the touch; with no tagged trap the
            // trap count still drops from 1 to 0.
            BoostersManager.Instance.SelectBooster(BoosterType.TRAP_DISABLE);
            BoostersManager.Instance.ApplySelectedBoosters();
            Assert.Equal(new[] { 0, 0, 0 }, PersistentStorage.data.BoostersCount);
        }

        [Fact]
        public void ASlowMotionZoneSlowsTimeForItsRealSecondsThenSpeedsBackUp()
        {
            // A floor and a trigger box at x = 3, 1 wide and 2 tall, whose slow-down lasts 2 s;
            // the player placed at x = 0 runs into it.
            Engine.Build(() =>
            {
                Floor();
                Box("Slow Zone", new Vector2(3, 1), new Vector2(1, 2), true).AddComponent<PauseObject>().pauseTime = 2f;
            });
            Player(new Vector2(0, 0.5f));
            // One second after entry the scale holds at 0.1; 1.5 s later the 2 s hold has ended
            // and the scale is partway back, reaching exactly 1 within 3 more seconds.
            Assert.True(Until(() => Time.timeScale < 1f));
            Seconds(1f);
            Assert.Equal(0.1f, Time.timeScale, 3);
            Seconds(1.5f);
            Assert.InRange(Time.timeScale, 0.11f, 0.9f);
            Assert.True(Until(() => Time.timeScale == 1f, 3f));
        }

        [Fact]
        public void VisualScriptingTogglesDriveTheHudTheTimerTheControlsAndTime()
        {
            var controller = StartLevel();
            // The two scripting components sit on a new object, yet act on the level's HUD,
            // player, timer and time scale.
            var script = new GameObject("Tutorial Script").AddComponent<UIControll>();
            var time = script.gameObject.AddComponent<TimeControll>();
            var arcade = controller.UI.Arcade;
            // Timer, aims and settings button are switched through their active state, while the
            // swipe hint and booster panel below are switched through an Animator bool named
            // "Show".
            script.HideTimer();
            script.HideAims();
            script.HideSettingsButton();
            Assert.False(arcade.TimerContainer.activeSelf || arcade.Aims.gameObject.activeSelf || arcade.SettingsButton.gameObject.activeSelf);
            script.ShowTimer();
            script.ShowAims();
            script.ShowSettingsButton();
            Assert.True(arcade.TimerContainer.activeSelf && arcade.Aims.gameObject.activeSelf && arcade.SettingsButton.gameObject.activeSelf);
            script.ShowSwipeHint();
            script.ShowBoosters();
            Assert.True(controller.UI.swipeHint.GetComponent<Animator>().GetBool("Show") && controller.UI.Boosters.GetComponent<Animator>().GetBool("Show"));
            script.HideSwipeHint();
            script.HideBoosters();
            Assert.False(controller.UI.swipeHint.GetComponent<Animator>().GetBool("Show") || controller.UI.Boosters.GetComponent<Animator>().GetBool("Show"));
            // Control is toggled through the player's controller.disabled flag.
            script.DisableUserControl();
            Assert.True(player.controller.disabled);
            script.EnableUserControl();
            Assert.False(player.controller.disabled);

            // EnableTime lets the level timer count down; after DisableTimer its timeLeft stays
            // the same over a full second.
            var left = controller._timer.timeLeft;
            script.EnableTime();
            Seconds(1f);
            Assert.True(controller._timer.timeLeft < left);
            script.DisableTimer();
            left = controller._timer.timeLeft;
            Seconds(1f);
            Assert.Equal(left, controller._timer.timeLeft);

            // Resume restores the scale held before Pause, not a fixed 1.
            var scale = Time.timeScale;
            time.Pause();
            Assert.Equal(0f, Time.timeScale);
            time.Resume();
            Assert.Equal(scale, Time.timeScale);
        }

        [Fact]
        public void TheDebugConsoleOpensOnItsTapSequenceAndItsButtonsChangeTheData()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            Frames(1);
            // Screen points near the four corners, with y counted up from the bottom.
            float left = 100, right = 1180, top = 620, bottom = 100;
            Tap(left, top);
            Tap(left, top);
            Tap(right, bottom);
            Tap(left, bottom); // a wrong tap starts the sequence over
            Assert.False(Debuging.DebugConsole.DeveloperMode);
            // Seven taps of the sequence are not enough; the eighth, at the bottom left, turns
            // developer mode on, so the full sequence is eight taps.
            foreach (var p in new[] { (left, top), (left, top), (right, bottom), (right, bottom), (right, top), (left, top), (right, bottom) })
                Tap(p.Item1, p.Item2);
            Assert.False(Debuging.DebugConsole.DeveloperMode);
            Tap(left, bottom);
            Assert.True(Debuging.DebugConsole.DeveloperMode);

            // Gold and nuts are read first so the buttons' changes can be checked as differences.
            var resources = DataBase.instance.ResourcesData;
            var gold = resources.Gold.Value;
            var nuts = resources.Nuts.Value;
            // Two points short: the next two come in over the next 600 s.
            resources.Health.Value = new Health(DateTime.UtcNow.AddSeconds(600), 0, 300);
            Assert.Equal(Config.HealthCount - 2, resources.Health.Value.Data.Count);
            // Each button is clicked through GUILayout and gets one frame to act: 100 gold, one
            // nut, and health up to Config.HealthCount.
            foreach (var button in new[] { "Coins +100", "Nuts++", "Fill Health" })
            {
                GUILayout.Click(button);
                Frames(1);
            }
            Assert.Equal(gold + 100, resources.Gold.Value);
            Assert.Equal(nuts + 1, resources.Nuts.Value);
            Assert.Equal(Config.HealthCount, resources.Health.Value.Data.Count);
            // Reset brings gold back to the value a new PersistentStorage.Data starts with.
            GUILayout.Click("Reset Persistent Data");
            Frames(1);
            Assert.Equal(new PersistentStorage.Data().Resources.Gold.Value, DataBase.instance.ResourcesData.Gold.Value);
            GUILayout.Click("Close");
            Frames(1);
        }

        [Fact]
        public void CoinSpawnerFillsSeparatePointsAndSpawnAllPutsACoinOnEach()
        {
            // Four points at x 0, 2, 4 and 6 with counts of 2 to 3; on start the spawner places
            // exactly 2 coins, on 2 distinct points taken from these.
            var coin = Engine.Prefab(() =>
            {
                var go = new GameObject("Coin");
                go.AddComponent<CoinScript>();
                return go;
            }).GetComponent<CoinScript>();
            CoinsSpawner spawner = null;
            var points = new List<Transform>();
            Engine.Build(() =>
            {
                spawner = new GameObject("Coins").AddComponent<CoinsSpawner>();
                for (int i = 0; i < 4; i++)
                {
                    var point = new GameObject("Point" + i).transform;
                    point.position = new Vector3(i * 2, 1, 0);
                    points.Add(point);
                }
                Wire.Set(spawner, "_spawnPoints", points);
                Wire.Set(spawner, "_coin", coin);
                Wire.Set(spawner, "_minCoinCount", 2);
                Wire.Set(spawner, "_maxCoinCount", 3);
            });
            Func<Vector3[]> coins = () => spawner.GetComponentsInChildren<CoinScript>().Select(c => c.transform.position).ToArray();
            Assert.Equal(2, coins().Length);
            Assert.Equal(2, coins().Distinct().Count());
            Assert.All(coins(), p => Assert.Contains(p, points.Select(t => t.position)));
            // After SpawnAll the coin positions, sorted by x, equal all four points, so there are
            // exactly four coins: the first two are not doubled.
            spawner.SpawnAll();
            Frames(1);
            Assert.Equal(points.Select(t => t.position).OrderBy(p => p.x), coins().OrderBy(p => p.x));
        }
    }
}
