/*
 * Drives the game through the test engine and checks its platform services: local notifications
 * planned on pause and quit, the errors log sent from the debug console, map bundles with their
 * dependency fetched from a bundle server and later served from cache, and the analytics events a
 * level sends. Loopback is a real HTTP server on a free local port. Each test sets its Answer
 * function and reads its Requests and Ports queues after the game's own code has made its calls.
 * Until pumps frames while sleeping in real time, because downloads finish on other threads. Save
 * writes the saved data first, and Play then starts the level from it. Tests that change static
 * settings (LoadMapsFromServer, the manifest, loaded bundles, the notification switch) restore
 * them in finally, so later tests do not inherit them.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Plugins.LocalNotifications;
using Assets.Scripts.Base.Services.Bigstat;
using Assets.Scripts.Base.Services.Http;
using DevToDev;
using Example;
using RaceForNuts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Local notifications, map bundles from the bundle address, and the level's DevToDev and BigStat events.</summary>
    public class PlatformServicesTests : EngineTest
    {
        /// <summary>A server on 127.0.0.1 answering each path and query with Answer (null: 404); it keeps what it was asked.</summary>
        private sealed class Loopback : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Base address with no trailing slash; the listener prefix adds the slash, so callers
            /// append paths that begin with "/".
            /// </summary>
            public readonly string Url;
            public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<int> Ports = new ConcurrentQueue<int>(); // the client's side of each connection
            /// <summary>
            /// Each request's worker task reads this field, so a test can swap it mid-run. The
            /// bundle test does this to go offline, and later requests see the new function.
            /// </summary>
            public volatile Func<string, byte[]> Answer;

            public Loopback(Func<string, byte[]> answer)
            {
                Answer = answer;
                // Binding to port 0 lets the system pick a free port; stopping the TcpListener
                // right after releases that port so the HttpListener can take it.
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                // The accept loop runs on the thread pool for the server's lifetime. Each request
                // gets its own task, so an Answer that blocks (waiting on an event) does not hold
                // up later requests.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        var context = await listener.GetContextAsync();
                        _ = Task.Run(() =>
                        {
                            // Both queues are filled before Answer runs, so a request is counted
                            // even while its answer is still blocked.
                            Ports.Enqueue(context.Request.RemoteEndPoint.Port);
                            Requests.Enqueue(context.Request.Url.PathAndQuery);
                            var body = Answer(context.Request.Url.PathAndQuery);
                            // A null answer becomes a 404 with an empty body; any byte array, even
                            // an empty one, is a 200.
                            context.Response.StatusCode = body == null ? 404 : 200;
                            // Writes the whole body and closes the response; passing false for
                            // willBlock returns without waiting for the send to finish.
                            context.Response.Close(body ?? new byte[0], false);
                        });
                    }
                });
            }

            public void Dispose() => listener.Close();
        }

        /// <summary>Runs frames until the condition holds (downloads run in real time), at most 10 real seconds.</summary>
        private static bool Until(Func<bool> condition)
        {
            // Each pass checks the condition, runs one frame, then sleeps 1 ms. The cap is 10000
            // ms of wall-clock time, not a frame count, because downloads progress in real time.
            for (var watch = Stopwatch.StartNew(); !condition() && watch.ElapsedMilliseconds < 10000; Thread.Sleep(1))
                Frames(1);
            // The condition is evaluated once more, so one that became true on the last frame
            // still counts.
            return condition();
        }

        /// <summary>
        /// Writes the level, energy and litter times straight into the saved file, then registers
        /// the scenes, so the next scene load reads this state instead of a new player's.
        /// </summary>
        private static void Save(int level, DateTime energyFull, DateTime litterBack)
        {
            PersistentStorage.Load();
            var saved = PersistentStorage.data.Resources;
            saved.Level.Value = level;
            saved.Health.Value = new Health(energyFull, 0, 300);
            saved.Garbage.Value = new GarbageAppearance(litterBack);
            PersistentStorage.Save();
            Scenes.Register();
        }

        private static void Play()
        {
            // One second of game time lets the home scene start before its play button is pressed;
            // the level it opens then takes its number from the saved data.
            SceneManager.LoadScene(HomeScene.Name);
            Seconds(1);
            Object.FindObjectOfType<MapSceneScript>().PlayButtonPressed();
        }

        [Fact]
        public void NotificationsWhenOnArePlannedOnPauseAndQuitClearedOnResumeAndSwitchedOffSaved()
        {
            // Energy full in 1000 s and litter back in 2 h give notifications 1 and 3 two distinct
            // future fire times to compare against.
            var energyFull = DateTime.UtcNow.AddSeconds(1000);
            var litterBack = DateTime.UtcNow.AddHours(2);
            Save(5, energyFull, litterBack);
            // The switch is set before the start runs, so the start reads it as on.
            NotificationsManager.IsActive.Value = true;
            Engine.RegisterScene("Start", () => { });
            SceneManager.LoadScene("Start");
            Frames(1);
            try
            {
                // Checks that exactly ids 1 to 3 are scheduled. Id 2 repeats with the configured
                // delay and interval. The fire times of ids 1 and 3 match energyFull and
                // litterBack, with their two errors together under one second.
                Action planned = () =>
                {
                    var n = LocalNotification.Scheduled.ToDictionary(e => e.Id);
                    Assert.Equal(new[] { 1, 2, 3 }, n.Keys.OrderBy(id => id));
                    Assert.Equal((Config.RepeatingNotificationDelay, Config.RepeatingNotificationTimeout), (n[2].Delay, n[2].Interval));
                    Assert.InRange(Math.Abs((n[1].FireTimeUtc - energyFull).TotalSeconds) + Math.Abs((n[3].FireTimeUtc - litterBack).TotalSeconds), 0, 1);
                };
                // Pausing plans the notifications, resuming clears them, and quitting plans them
                // again. The resume at 120 clears them before the switch is turned off.
                Engine.Pause(true);
                planned();
                Engine.Pause(false);
                Assert.Empty(LocalNotification.Scheduled);
                Engine.Quit();
                planned();
                Engine.Pause(false);

                // ChangeState toggles the switch and returns the new state. False means off, so
                // nothing is scheduled, even on the next pause, and the saved NotificationState is
                // false.
                Assert.False(NotificationsManager.ChangeState());
                Assert.Empty(LocalNotification.Scheduled);
                Engine.Pause(true);
                Assert.Empty(LocalNotification.Scheduled);
                PersistentStorage.Load();
                Assert.False(PersistentStorage.data.NotificationState);
                // The exit event goes on every pause and quit, on or off, with the energy points left.
                Assert.Equal(new object[] { 1, 1, 1 }, Analytics.Recorded.Where(r => r.Name == "Exit").Select(r => r.Parameters["HealthCount"]));

                // Switching back on schedules all three at once, without waiting for a pause, and
                // saves the state.
                Assert.True(NotificationsManager.ChangeState());
                Assert.Equal(3, LocalNotification.Scheduled.Count);
                PersistentStorage.Load();
                Assert.True(PersistentStorage.data.NotificationState);
            }
            finally
            {
                // IsActive is a static value shared across tests, so it is put back on even when
                // an assertion fails.
                NotificationsManager.IsActive.Value = true;
            }
        }

        [Fact]
        public void TheErrorsLogKeepsTheErrorsAndTheDebugConsolesSendLogSendsThemToTheGameServer()
        {
            using (var server = new Loopback(path => new byte[0]))
            {
                // With the API address on the loopback server, the path of the log request can be
                // read from server.Requests.
                Config.ServerApiUrl = server.Url + "/api/";
                Scenes.Register();
                SceneManager.LoadScene(Scenes.First);
                Frames(1);
                UnityEngine.Debug.Log("an ordinary line");
                UnityEngine.Debug.LogError("broken");
                UnityEngine.Debug.LogException(new InvalidOperationException("no nut"));
                var log = ErrorsLog.GetLog(); // the errors since the start, and nothing else
                // A logged exception appears in the log as its type name, a colon, and its
                // message.
                Assert.Contains("InvalidOperationException: no nut", log);
                Assert.DoesNotContain("an ordinary line", log);
                // Top left, top left, bottom right, bottom right, top right, top left, bottom right, bottom left.
                foreach (var corner in new[] { 0, 0, 3, 3, 1, 0, 3, 2 })
                {
                    // corner % 2 picks x (0 gives 100, 1 gives 1100), and corner < 2 picks y (600
                    // at the top, 100 at the bottom). For example, corner 3 gives (1100, 100). The
                    // button goes down for one frame and up for one frame, so each corner is a
                    // separate click.
                    Input.SetMousePosition(new Vector2(corner % 2 * 1000 + 100, corner < 2 ? 600 : 100));
                    Input.SetMouseButton(0, true);
                    Frames(1);
                    Input.SetMouseButton(0, false);
                    Frames(1);
                }
                // After the corner clicks, the debug console's "Send Log" GUI button is pressed.
                GUILayout.Click("Send Log");
                Frames(1);
                // The request goes to errors.php under the API address with a device_id query and
                // carries the logged error text. It travels over HTTP, so the wait is in real
                // time.
                Assert.True(Until(() => server.Requests.Any(p => p.StartsWith("/api/errors.php?device_id=") && p.Contains("broken"))));
            }
        }

        [Fact]
        public void AMapBundleAndItsDependencyDownloadWithProgressAndErrorAreCachedAndTheMapLoads()
        {
            // map2 (hash "2a") depends on common_art (hash "c0"); the loader has to fetch the
            // dependency as well as the map.
            const string manifest = "{\"manifest\":{\"map2\":{\"hash\":\"2a\",\"dependencies\":[\"common_art\"]},\"common_art\":{\"hash\":\"c0\"}}}";
            // Until serveMap is set, map2 answers 404. Until release is set, a map2 answer is
            // held, so the progress can be seen half way.
            var serveMap = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var server = new Loopback(path =>
            {
                if (path.StartsWith("/Bundles/Android/154/Common?"))
                    return Encoding.UTF8.GetBytes(manifest);
                if (path.StartsWith("/Bundles/Android/154/common_art?hash=c0"))
                    return Encoding.UTF8.GetBytes("{}");
                // Any other path, and map2 before serveMap is set, gets null and therefore a 404.
                if (!path.StartsWith("/Bundles/Android/154/map2?hash=2a") || !serveMap.IsSet)
                    return null;
                // This blocks only this request's task, for up to 10 s; the manifest and
                // dependency requests keep being answered.
                release.Wait(10000);
                return Encoding.UTF8.GetBytes("{}");
            });
            Save(5, DateTime.UtcNow, DateTime.UtcNow);
            MapListAsset.LoadMapsFromServer = true;
            // Requests go to this path followed by /Android/154/<name>?hash=..., which is the
            // shape the Answer above matches.
            AssetBundleManager.Path = server.Url + "/Bundles";
            // Clearing the manifest makes the loader fetch it again from the new path.
            AssetBundleManager.manifest = null;
            try
            {
                Play();
                var view = LoadingScript.instance;
                // The map's bundle is not there (404): the loading view shows its error and the map waits.
                Assert.True(Until(() => view.ErrorMessage.activeSelf));
                // Another second of play shows that the map does not load while the error is
                // shown.
                Seconds(1);
                var level = Object.FindObjectOfType<SceneController>();
                Assert.True(view.IsVisible && level.currentMap == null);

                // The next try is held half way: the dependency is in, the map's bundle is coming.
                serveMap.Set();
                var bar = view.progressBar;
                Assert.True(Until(() => bar.transform.parent.gameObject.activeSelf));
                // Two bundles with one already in gives 0.5; the bar's parent becoming active
                // marks the new try under way.
                Assert.Equal(0.5f, bar.fillAmount);
                Assert.False(view.ErrorMessage.activeSelf || level.currentMap != null);
                release.Set();
                Assert.True(Until(() => level.currentMap != null && !view.IsVisible));
                Assert.Equal("Map2", level.currentMap.Value.name);
                var asked = server.Requests.ToArray();
                // Common and common_art are asked once each, because the second try keeps the
                // dependency it already has. map2 is asked twice: the 404, then the held answer.
                Assert.Equal(new[] { 1, 1, 2 }, new[] { "Common?", "common_art?", "map2?" }.Select(b => asked.Count(p => p.Contains("/" + b))));
                // Unity's cache is keyed by the full URL and the manifest's hash for map2, here
                // taken as its GetHashCode.
                Assert.True(Caching.IsVersionCached(AssetBundleManager.GetFullUrl("map2"), AssetBundleManager.manifest.GetAssetBundleHash("map2").GetHashCode()));
                // The manifest is also written under DataPath, which lets a later start without
                // the server still know the bundles' hashes.
                Assert.True(File.Exists(Path.Combine(DataPath, "BundlesManifest")));

                // Offline on the next start: the cached manifest and bundles serve, nothing but the manifest is asked.
                server.Answer = path => null;
                // Dropping the manifest and unloading both bundles makes the next Play go through
                // the loading path instead of reusing bundles in memory.
                AssetBundleManager.manifest = null;
                AssetBundleManager.UnloadBundle("map2");
                AssetBundleManager.UnloadBundle("common_art");
                Play();
                Seconds(1);
                level = Object.FindObjectOfType<SceneController>();
                Assert.True(Until(() => level.currentMap != null));
                // Exactly one new request, the manifest, which now gets a 404; both bundles come
                // from the cache.
                Assert.Equal(asked.Length + 1, server.Requests.Count);
            }
            finally
            {
                MapListAsset.LoadMapsFromServer = false;
                AssetBundleManager.manifest = null;
                AssetBundleManager.UnloadBundle("map2");
                AssetBundleManager.UnloadBundle("common_art");
                // release is set before disposing, so an answer task still blocked in Wait returns
                // at once instead of waiting out its 10 s.
                release.Set();
                server.Dispose();
            }
        }

        private static bool Stored(string pack)
        {
            // Reads AssetBundleManager's private static "bundles" dictionary by reflection; true
            // once the named pack has been stored there.
            return ((IDictionary<string, AssetBundle>)typeof(AssetBundleManager).GetField("bundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).ContainsKey(pack);
        }

        /// <summary>
        /// The first yield waits a frame, so this coroutine asks for "solo" only after the other
        /// caller has started its download. then runs once its own LoadBundle ends.
        /// </summary>
        private static IEnumerator Join(Action then)
        {
            yield return null;
            yield return AssetBundleManager.LoadBundle("solo");
            then();
        }

        [Fact]
        public void ACallerJoiningAPacksDownloadFindsItStoredAndAResourceOfAPackNeverFetchedIsNoError()
        {
            var server = new Loopback(path =>
            {
                // The 200 ms delay keeps the solo download running when the joining coroutine asks
                // for it.
                if (path.StartsWith("/Bundles/Android/154/solo?"))
                    Thread.Sleep(200);
                // The Common answer is a manifest that lists only solo; every other path gets an
                // empty JSON object.
                return Encoding.UTF8.GetBytes(path.Contains("/Common?") ? "{\"manifest\":{\"solo\":{\"hash\":\"5a\"}}}" : "{}");
            });
            AssetBundleManager.Path = server.Url + "/Bundles";
            AssetBundleManager.manifest = null;
            try
            {
                YieldUtils.Run(AssetBundleManager.LoadManifest(new AssetBundleManager.LoadingProgress()));
                // The manifest is a UnityEngine.Object, so it converts to true once it is loaded
                // and not destroyed.
                Assert.True(Until(() => AssetBundleManager.manifest));
                // A coroutine already running asks for the pack a frame after another started its download.
                var joined = false;
                // Join is started first but waits a frame, so the LoadBundle on the next line
                // starts the download. joined records whether the pack is already stored when
                // Join's own request ends.
                YieldUtils.Run(Join(() => joined = Stored("solo")));
                YieldUtils.Run(AssetBundleManager.LoadBundle("solo"));
                Assert.True(Until(() => Stored("solo")));
                // Two more frames let Join resume and run its callback after the pack is stored.
                Frames(2);
                Assert.True(joined);

                // "controller" is not in the manifest and was never fetched; asking it for a
                // resource must raise no exception in the engine.
                AssetBundleManager.LoadResource<Object>("controller", "Anything");
                Frames(2);
                Assert.Empty(Engine.Exceptions);
            }
            finally
            {
                AssetBundleManager.manifest = null;
                AssetBundleManager.UnloadBundle("solo");
                server.Dispose();
            }
        }

        [Fact]
        public void AnInactiveLoadingWidgetGivenNoLoadingStaysHidden()
        {
            var widget = new GameObject("Loading Widget").AddComponent<LoadingWidget>();
            widget.gameObject.AddComponent<CanvasGroup>();
            widget.gameObject.SetActive(false);
            // The widget was deactivated before the call, and a null loading must not switch it
            // back on.
            widget.SetLoading(null);
            Assert.False(widget.gameObject.activeSelf);
        }

        [Fact]
        public void WithTheSwitchTheLevelsMapComesAsABundleFromTheStartsLocalServerAndIsCached()
        {
            // Level 1 makes the level ask for map1.
            Save(1, DateTime.UtcNow, DateTime.UtcNow);
            // The local server runs only inside this using block and is stopped when it ends.
            using (LocalServer.Start())
            {
                MapListAsset.LoadMapsFromServer = true;
                AssetBundleManager.manifest = null;
                try
                {
                    Play();
                    // The null checks are needed because the SceneController and its map exist
                    // only once the level has loaded.
                    Assert.True(Until(() => Object.FindObjectOfType<SceneController>()?.currentMap?.name == "Map1"));
                    Assert.True(Caching.IsVersionCached(AssetBundleManager.GetFullUrl("map1"), AssetBundleManager.manifest.GetAssetBundleHash("map1").GetHashCode()));
                }
                finally
                {
                    MapListAsset.LoadMapsFromServer = false;
                    AssetBundleManager.manifest = null;
                    AssetBundleManager.UnloadBundle("map1");
                }
            }
        }

        [Fact]
        public void BigStatEventsOneAfterAnotherGoOverOneConnection()
        {
            using (var server = new Loopback(path => Encoding.UTF8.GetBytes("ok")))
            {
                // BigStat's private static _url is set by reflection, so its events go to the
                // loopback server.
                typeof(BigStat).GetField("_url", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, server.Url);
                for (var sent = 1; sent <= 3; sent++)
                {
                    BigStat.SendEvent("EVENT");
                    // Each event must arrive, within 5 s, before the next one is sent. The 300 ms
                    // pause that follows lets its answer be closed first.
                    Assert.True(SpinWait.SpinUntil(() => server.Requests.Count == sent, 5000));
                    Thread.Sleep(300);
                }
                // Each answer is closed, which frees its connection for a later event: they do not each hold one.
                Assert.True(server.Ports.Distinct().Count() < 3);
            }
        }

        [Fact]
        public void ALevelSendsStartDeathAndEndToDevToDevAndStartAndFinishToBigStat()
        {
            // Level 5 is the level number that the BigStat paths and the DevToDev events below
            // carry.
            Save(5, DateTime.UtcNow, DateTime.UtcNow);
            Vector2 diedAt;
            using (var server = new Loopback(path => new byte[0]))
            {
                typeof(BigStat).GetField("_url", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, server.Url);
                SceneManager.LoadScene(LevelScene.Name);
                Seconds(1);
                var level = Object.FindObjectOfType<SceneController>();
                Action play = () =>
                {
                    // One finger held still for three frames, then lifted for a frame; played once
                    // before the death and once after it.
                    Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(400, 360), phase = TouchPhase.Stationary });
                    Frames(3);
                    Input.SetTouches();
                    Frames(1);
                };
                play();
                // The position is taken just before Kill, so the Die event's x and y can be
                // compared to it.
                diedAt = level.player.Position;
                level.player.Kill();
                Seconds(4.2f);
                play();
                // Takes every transform under the map's first root object, inactive ones included,
                // so the Coin, Mana and Nut pickups can be found by name.
                var map = level.currentMap.Value.GetRootGameObjects()[0].GetComponentsInChildren<Transform>(true);
                foreach (var name in new[] { "Coin", "Mana", "Nut" })
                {
                    // The player is moved onto each pickup in turn and given three frames to touch
                    // it.
                    level.player.transform.position = map.First(t => t.name == name).position;
                    Frames(3);
                }
                Seconds(1.5f);
                Assert.True(SpinWait.SpinUntil(() => server.Requests.Count >= 2, 5000));
                // Sorting makes the check independent of which request arrived first.
                Assert.Equal(new[] { "/0/LEVELS/FINISH_LEVEL_5", "/0/LEVELS/START_LEVEL_5" }, server.Requests.OrderBy(p => p));
            }

            var sent = Analytics.Recorded;
            Assert.Contains(sent, r => r.Method == "CustomEvent" && r.Name == "PlatformerSceneInit");
            Assert.Contains(sent, r => r.Method == "StartProgressionEvent" && r.Name == "Level 5");
            var die = sent.Single(r => r.Name == "Die").Parameters;
            // The Die event's coordinates are compared as doubles, and its Level must be 5.
            Assert.Equal(((double)diedAt.x, (double)diedAt.y, 5), ((double)die["x"], (double)die["y"], (int)die["Level"]));
            var end = sent.Single(r => r.Method == "EndProgressionEvent");
            Assert.Equal(("Level 5", true), (end.Name, (bool)end.Parameters["success"]));
            var spent = (IDictionary<string, int>)end.Parameters["spent"];
            // spent holds one death and two lives, and its Time entry equals the event's duration.
            Assert.Equal((1, 2, (long)spent["Time"]), (spent["Died"], spent["Life"], (long)end.Parameters["duration"]));
            // The pairs are joined in the dictionary's order, so this also checks the order of the
            // earned entries.
            Assert.Equal("Coins(Time):100,Coins(Collected):10,Coins(Win):10,Nut:1",
                string.Join(",", ((IDictionary<string, int>)end.Parameters["earned"]).Select(p => p.Key + ":" + p.Value)));
            Assert.Contains(sent, r => r.Name == "ShowCompleteDialog");
        }
    }
}
