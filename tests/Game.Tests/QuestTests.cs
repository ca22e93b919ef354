/*
 * Drives the home scene's quest chain, map objects and litter through the game's own requests,
 * event bus and clicks, then checks the results in quest data, animator states, the save file,
 * analytics records and on-screen text. StartHome resets the stored data, lets the test edit it,
 * saves it and loads the home scene for one frame, so each test starts from exactly the save it
 * wrote. Quests and Resources are fetched again on every access, so they follow any reload done by
 * LoadHome. Open is the usual yardstick: the ids of quests that are available and not yet
 * completed.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.NewSystem;
using Assets.Scripts.NewSystem.Base.UI;
using Example;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The quests and the home map as the game's start and the example's home scene join them.</summary>
    public class QuestTests : EngineTest
    {
        /// <summary>
        /// The getter runs the global request on every read and never caches the result, so a later
        /// scene load is picked up.
        /// </summary>
        private static DataSource<QuestsController.QuestData> Quests
        {
            get { return GlobalRequest.Request<QuestsController.QuestsRequest>().quests; }
        }

        private static ResourcesData Resources
        {
            get { return DataBase.instance.ResourcesData; }
        }

        /// <summary>The player's save is written as the test gives it, then the game starts on it with the home scene.</summary>
        private static void StartHome(Action<PersistentStorage.Data> save = null)
        {
            // Reset comes before the callback, so the callback edits a freshly reset save rather
            // than data left over from earlier. Save runs before the scene loads, so the home
            // scene starts on what the test wrote.
            PersistentStorage.Reset(true);
            save?.Invoke(PersistentStorage.data);
            PersistentStorage.Save();
            Scenes.Register();
            LoadHome();
        }

        private static void LoadHome()
        {
            SceneManager.LoadScene(HomeScene.Name);
            // Unity finishes a LoadScene call only on the next frame, so the loaded objects can't
            // be found before this frame has run.
            Frames(1);
        }

        /// <summary>The animation state a map object shows.</summary>
        private static int State(string mapObject)
        {
            // Reads the integer "State" parameter of the Animator on the object's "View" child.
            // For example, House reads 1 before quest 1 is done and 2 once its repair has played.
            return Find(mapObject + "/View").GetComponent<Animator>().GetInteger("State");
        }

        /// <summary>One more map object on the home map, made as the example's scene makes them.</summary>
        private static void AddMapObject(string name, MapObjectEnum type)
        {
            Engine.Build(() =>
            {
                // Matches the path layout the helpers search by: a "View" child holding an
                // Animator, which State reads, and a "Highlight" child, which the highlight checks
                // find by path. Both sit under the scene's "Map Objects" parent.
                var mapObject = new GameObject(name).AddComponent<MapObject>();
                mapObject.transform.SetParent(Find("Map Objects").transform, false);
                mapObject.type = type;
                new GameObject("View").AddComponent<Animator>().transform.SetParent(mapObject.transform, false);
                mapObject.HighlightObject = new GameObject("Highlight");
                mapObject.HighlightObject.transform.SetParent(mapObject.transform, false);
            });
        }

        private static int[] Open()
        {
            // Results keep the order of the quest list, which is id order. With no save, only
            // quest 0 is open, so this returns { 0 }.
            return Quests.Where(q => q.available.Value && !q.completed.Value).Select(q => q.id).ToArray();
        }

        private string Saved()
        {
            // Reads the raw file that PersistentStorage writes, so the tests can look for exact
            // JSON fragments in it.
            return File.ReadAllText(Path.Combine(DataPath, Config.PersistentStorageFileName));
        }

        [Fact]
        public void TheChainOf14OpensEachQuestOnceItsPrerequisitesAreCompleted()
        {
            StartHome();
            // Ids are 0 to 13 in list order, and the prices follow the same order, so quest 1
            // costs 2 and quest 13 costs 4.
            Assert.Equal(Enumerable.Range(0, 14), Quests.Select(q => q.id));
            Assert.Equal(new[] { 1, 2, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 4 }, Quests.Select(q => q.price));
            Assert.Equal(new[] { 0 }, Open());
            // Each pair is a quest to complete and the open ids expected afterwards. For example,
            // completing 3 opens 4, 5 and 6, and completing 6 adds 7. Quest 4 then stays open
            // until near the end, and once 4 is done only 13 remains.
            var steps = new[]
            {
                (0, new[] { 1 }), (1, new[] { 2, 3 }), (2, new[] { 3 }), (3, new[] { 4, 5, 6 }), (6, new[] { 4, 5, 7 }),
                (7, new[] { 4, 5 }), (5, new[] { 4, 8 }), (8, new[] { 4, 9 }), (9, new[] { 4, 10 }), (10, new[] { 4, 11 }),
                (11, new[] { 4, 12 }), (12, new[] { 4, 13 }), (4, new[] { 13 }), (13, new int[0]),
            };
            foreach (var (done, open) in steps)
            {
                // Litter can be cleared once quest 7 is done.
                Assert.Equal(Quests[7].completed.Value, GlobalRequest.Request<CanRemoveGarbageRequest>().result);
                Quests[done].CompleteStep(false);
                // Open is compared after every single completion, so any prerequisite that opens a
                // quest too early or too late fails at that exact step.
                Assert.Equal(open, Open());
            }
            // After all fourteen completions no quest is active, and litter clearing stays
            // allowed.
            Assert.False(GlobalRequest.Request<QuestsController.HasActiveQuests>().result);
            Assert.True(GlobalRequest.Request<CanRemoveGarbageRequest>().result);
        }

        [Fact]
        public void SavedCompletionsComeBackWithoutAnimationAndEachMapObjectShowsItsSavedState()
        {
            // The save holds all fourteen completions, two litter flags and a regrowth time twelve
            // hours ahead.
            StartHome(data =>
            {
                data.CompletedQuests.AddRange(Enumerable.Range(0, 14));
                data.RemovedGargabe.AddRange(new[] { true, false });
                // Four items are still to grow back, so the one cleared stays away.
                data.Resources.Garbage.Value = new GarbageAppearance(DateTime.UtcNow.AddHours(12));
            });
            // These completions come only from the save, since no quest is completed during the
            // test.
            Assert.All(Quests, q => Assert.True(q.completed.Value));
            // Each expected state belongs to the map object with the same position in the name
            // list. Leaf at 1 and Stick at 0 follow the two saved litter flags, true then false.
            Assert.Equal(new[] { 2, 3, 3, 1, 5, 1, 1, 0 },
                new[] { "House", "Storage", "Fontain", "Totem", "Besedka", "Door", "Leaf", "Stick" }.Select(State));
            // Nothing played: the camera stays, no cutscene comes, nothing is sent again.
            Seconds(4f);
            // After four seconds the camera is still at its start position, so no repair flight
            // ran for any of the saved quests.
            Approx.Equal(new Vector3(0, 0, -10), Find("Map Camera").transform.position);
            Assert.Equal("", Find("Message").GetComponent<TMP_Text>().text);
            Assert.DoesNotContain(DevToDev.Analytics.Recorded, r => r.Name == "QuestCompleted");
        }

        [Fact]
        public void AQuestPaidInNutsRepairsItsObjectShowsItsCutsceneIsSavedAndSentOpensTheNextAndTheBadgeFollows()
        {
            StartHome(data =>
            {
                // Quest 0 is done and the player has 2 nuts, exactly the price of quest 1, the
                // only open quest.
                data.TutorialStep = PersistentStorage.TutorialStep.Complete;
                data.CompletedQuests.Add(0);
                data.Resources.Nuts.Value = 2;
            });
            Assert.NotNull(Find("Task Notification")); // quest 1 costs 2 nuts
            Assert.Equal(1, State("House"));
            Click("Tasks");
            Click("Complete Quest");
            // 1.8 seconds after the click, the nuts have been spent, the save has been written and
            // the analytics event has been sent.
            Seconds(1.8f);
            Assert.Equal(0, Resources.Nuts.Value);
            Assert.Contains("\"CompletedQuests\":[0,1]", Saved());
            Assert.Contains("CustomEvent \"QuestCompleted\" Id=1", DevToDev.Analytics.Recorded.Select(r => r.ToString()));
            Assert.Equal(new[] { 2, 3 }, Open());
            Assert.Null(Find("Task Notification")); // the next quests cost 3
            // The house still shows state 1 at this point, so its repair animation starts a moment
            // after the quest is completed rather than at once.
            Assert.Equal(1, State("House"));
            Seconds(0.5f);
            Assert.Equal(2, State("House"));
            // By this time the camera has left its start at (0, 0, -10).
            Approx.Equal(new Vector3(-6, 2, -10), Find("Map Camera").transform.position);
            Seconds(2.5f);
            // Another 2.5 seconds later, the cutscene's first line is on screen.
            Assert.Equal("Look, the spirit of the leaves has come back.", Find("Message").GetComponent<TMP_Text>().text);
        }

        [Fact]
        public void EachClickOnACutsceneShowsItsNextLineAndTheLastClosesItSoQuest13OpensTheDoor()
        {
            StartHome(data =>
            {
                // Quests 0 to 12 are done and 4 nuts match the price of quest 13.
                data.CompletedQuests.AddRange(Enumerable.Range(0, 13));
                data.Resources.Nuts.Value = 4;
            });
            Click("Tasks");
            Click("Complete Quest");
            Seconds(5);
            Assert.Equal("Pass me candy, my friend.", Text("Message"));
            // Eight clicks step through the lines, and the last line is still shown afterwards.
            // The ninth click closes the scene, and within a second the door's state goes from 0
            // to 1.
            for (int i = 0; i < 8; i++)
                Click("Cutscene Layer");
            Assert.Equal("Let's go and visit your neighbour.", Text("Message"));
            Assert.Equal((true, 0), (CutSceneLayer.HasActiveScene, State("Door")));
            Click("Cutscene Layer");
            Seconds(1);
            Assert.Equal((false, 1), (CutSceneLayer.HasActiveScene, State("Door")));
        }

        [Fact]
        public void ARepairAnimatesEachObjectOfTheTypeInTurnIsKeptForTheNextMapAndATypeCanBeHighlighted()
        {
            StartHome();
            // A second Besedka lets the test see that objects of the same type are repaired one
            // after the other.
            AddMapObject("Besedka 2", MapObjectEnum.Besedka);
            GlobalEventBus.Send(new RepairMapObjectEvent { type = MapObjectEnum.Besedka });
            Seconds(0.6f);
            // After 0.6 seconds only the first Besedka shows 1, and half a second later both do.
            // House, of another type, stays at 0 throughout.
            Assert.Equal(new[] { 1, 0, 0 }, new[] { "Besedka", "Besedka 2", "House" }.Select(State));
            Seconds(0.5f);
            Assert.Equal(new[] { 1, 1, 0 }, new[] { "Besedka", "Besedka 2", "House" }.Select(State));
            Approx.Equal(new Vector3(6, -2, -10), Find("Map Camera").transform.position);

            // Highlighting works by type: both Besedka objects get their Highlight child, House
            // does not, and sending state false removes it again.
            GlobalEventBus.Send(new HilightMapObjectEvent { type = MapObjectEnum.Besedka, state = true });
            Assert.NotNull(Find("Besedka/Highlight"));
            Assert.NotNull(Find("Besedka 2/Highlight"));
            Assert.Null(Find("House/Highlight"));
            GlobalEventBus.Send(new HilightMapObjectEvent { type = MapObjectEnum.Besedka, state = false });
            Assert.Null(Find("Besedka/Highlight"));

            // After a fresh load of the home scene the Besedka still shows 1, so the repair was
            // kept without any explicit save in the test.
            LoadHome();
            Assert.Equal(1, State("Besedka"));
        }

        [Fact]
        public void AfterQuest7AClickOnLitterRemovesItPays20CoinsOnceItStaysAwayOnTheNextStartAndGrowsBackThreeHoursLater()
        {
            StartHome();
            Assert.Equal(new[] { 0, 0 }, new[] { "Leaf", "Stick" }.Select(State));
            // Before quest 7 is done, a click on the litter leaves its state at 0.
            Click("Leaf");
            Assert.Equal(0, State("Leaf"));
            // Completing quests 0 through 7 in id order includes quest 7, which allows litter to
            // be cleared. The three seconds that follow let the resulting repairs play out.
            foreach (var quest in Quests.Take(8))
                quest.CompleteStep(false);
            Seconds(3f);

            // The pointer click reports a hit on Leaf, which plays the GarbageRemove sound and
            // pays 20 gold.
            Assert.True(PointerInput.Click(Find("Leaf")));
            Assert.Contains(SoundService.Instance.GetComponents<AudioSource>(), s => s.clip.name == "GarbageRemove");
            Assert.Equal(20, Resources.Gold.Value);
            Assert.Equal(1, State("Leaf"));
            // The saved flags grow to five entries, with only the first one, Leaf's, set.
            Assert.Contains("\"RemovedGargabe\":[true,false,false,false,false]", Saved());
            Frames(2);
            Assert.NotNull(Find("Coin Icon(Clone)"));
            // Clicks made while the coins fly, and again after they have landed, leave gold at 20,
            // so the reward is paid only once.
            Click("Leaf"); // while the coins fly
            Seconds(1f);
            Assert.Null(Find("Coin Icon(Clone)"));
            Click("Leaf");
            Seconds(1f);
            Assert.Equal(20, Resources.Gold.Value);
            Assert.Equal("20", Find("Coins").GetComponent<TMP_Text>().text);
            LoadHome(); // four of the five lie about, as many as may: the removed one stays away
            Assert.Equal(1, State("Leaf"));

            // Moving the charged time three hours earlier is enough for every item to lie again
            // after the next load. All five flags are then false.
            Resources.Garbage.Value = new GarbageAppearance(Resources.Garbage.Value.ChargedTime.AddHours(-3));
            LoadHome();
            Assert.Equal(new[] { 0, 0 }, new[] { "Leaf", "Stick" }.Select(State));
            Assert.Equal(new[] { false, false, false, false, false }, PersistentStorage.data.RemovedGargabe);
        }

        [Fact]
        public void LitterGrowsBackOneItemPerThreeHoursUpToFive()
        {
            StartHome(data =>
            {
                // Starts with all five items removed and fifteen hours to go before they are fully
                // back.
                data.RemovedGargabe.AddRange(Enumerable.Repeat(true, 5));
                data.Resources.Garbage.Value = new GarbageAppearance(DateTime.UtcNow.AddHours(15));
            });
            var map = Object.FindObjectOfType<MapController>();
            // The samples fit five minus the three-hour periods still left, rounded up, and never
            // more than five. For example, 7.5 hours left is three periods, so two items lie. Past
            // the time, the count stays at five.
            foreach (var (hoursLeft, lying) in new[] { (15.0, 0), (11.0, 1), (7.5, 2), (4.5, 3), (1.0, 4), (-1.0, 5), (-30.0, 5) })
            {
                Resources.Garbage.Value = new GarbageAppearance(DateTime.UtcNow.AddHours(hoursLeft));
                // SetUpObjects is called directly, so each new time takes effect without reloading
                // the scene.
                map.SetUpObjects();
                Assert.Equal(lying, PersistentStorage.data.RemovedGargabe.Count(removed => !removed));
                // The number of litter objects whose animator shows state 0 must match the number
                // of saved flags that are false.
                Assert.Equal(lying, map.GetComponentsInChildren<MapObject>()
                    .Count(o => MapObject.isGarbage(o.type) && o.GetComponentInChildren<Animator>().GetInteger("State") == 0));
            }
        }
    }
}
