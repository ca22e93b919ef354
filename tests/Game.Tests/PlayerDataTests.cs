/*
 * Gives tests the game's start and a restart that keeps only what was saved, then checks energy
 * spending and its refill time, gold purchases and level rewards, and what a new run keeps or a
 * reset drops. StartedGameTest loads a registered empty "Start" scene so the start code runs.
 * Restart resets the engine but points the persistent data path back at DataPath, so the saved
 * file is the only thing carried over. SpendHealth goes through GlobalRequest, the same route the
 * game's own code takes.
 */
using System;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using RaceForNuts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>A test that runs the game's start (Main, before the first scene) and can start it again on the same saved data.</summary>
    public abstract class StartedGameTest : EngineTest
    {
        protected static void StartGame()
        {
            Engine.RegisterScene("Start", () => { });
            SceneManager.LoadScene("Start");
            // One frame lets the start run and the empty scene load before the test reads
            // DataBase.
            Frames(1);
        }

        /// <summary>A new run of the game, as after the app was closed: only what was saved stays.</summary>
        protected void Restart(SystemLanguage deviceLanguage = SystemLanguage.English)
        {
            // The engine reset clears everything in memory. The same DataPath is set again so the
            // saved file is found, and the language is set before the start, which reads it.
            Engine.Reset();
            Application.SetPersistentDataPath(DataPath);
            Application.SetSystemLanguage(deviceLanguage);
            StartGame();
        }

        protected static bool SpendHealth()
        {
            // The result is false when no energy point is left, as the energy test checks.
            return GlobalRequest.Request(new TrySpendHealthRequest()).result;
        }
    }

    /// <summary>Energy, gold and the saved data, as the start (Main, DataBase, PersistentStorage) keeps them.</summary>
    public class PlayerDataTests : StartedGameTest
    {
        [Fact]
        public void EnergyIsSpentPointByPointAndRefillsAtTheLevelsPace()
        {
            StartGame();
            var resources = DataBase.instance.ResourcesData;
            // A new player starts 10 m 5 s short of full: three points of 5 minutes.
            Assert.Equal(Config.HealthCount - 3, resources.Health.Value.Data.Count);
            // Full() gives a full energy value, so the spending loop below starts from
            // HealthCount.
            resources.Health.Value = resources.Health.Value.Full();
            Assert.Equal(Config.HealthCount, resources.Health.Value.Data.Count);
            for (int left = Config.HealthCount - 1; left >= 0; left--)
            {
                Assert.True(SpendHealth());
                Assert.Equal(left, resources.Health.Value.Data.Count);
            }
            // Spending at zero is refused and the count stays at 0.
            Assert.False(SpendHealth());
            Assert.Equal(0, resources.Health.Value.Data.Count);
            // The next point comes back in just under 300 s, which is five minutes at the starting
            // level.
            Assert.InRange(resources.Health.Value.Data.TimeLeft, 299f, 300f);

            // From level 11 a point takes Health.GetHealthChargeTime(11) = 10 minutes to come back.
            resources.Level.Value = 11;
            resources.Health.Value = resources.Health.Value.Full();
            Assert.True(SpendHealth());
            Assert.Equal(Config.HealthCount - 1, resources.Health.Value.Data.Count);
            Assert.InRange(resources.Health.Value.Data.TimeLeft, Health.GetHealthChargeTime(11) - 1, Health.GetHealthChargeTime(11));

            // Full in 125.5 s is less than one 300 s point away, so one point is missing. The
            // timer shows the remaining 125 s as 2:05, with the half second dropped.
            var waiting = new Health(DateTime.UtcNow.AddSeconds(125.5), 0, 300).Data;
            Assert.Equal(Config.HealthCount - 1, waiting.Count);
            Assert.Equal("2:05", waiting.timerString);
        }

        [Fact]
        public void GoldPaysForTimeAndLevelsPayCoinsNutsAndTheLifeBack()
        {
            StartGame();
            var resources = DataBase.instance.ResourcesData;
            resources.Health.Value = resources.Health.Value.Full();
            // A new player has no gold, so game time cannot be bought.
            Assert.False(GlobalRequest.Request(new TryBuyGameTime()).result);
            GlobalRequest.Request(new EarnCoins { amount = 200, reason = CoinsEarnReason.RemoveGarbage });
            Assert.Equal(200, (int)resources.Gold);
            Assert.True(GlobalRequest.Request(new TryBuyGameTime()).result);
            Assert.Equal(200 - Config.GameTimePrice, (int)resources.Gold);
            // The second purchase is refused and leaves the gold unchanged.
            Assert.False(GlobalRequest.Request(new TryBuyGameTime()).result);
            Assert.Equal(200 - Config.GameTimePrice, (int)resources.Gold);

            Assert.True(SpendHealth());
            // Coins are added and nuts go from 26, the new player's count, to 27. HealthReturned
            // gives back the point just spent, and the level moves from 1 to 2, in the saved data
            // too.
            GlobalEventBus.Send(new LevelFinishedEvent { CoinsEarned = 140, NutsEarned = 1, HealthReturned = true });
            Assert.Equal(200 - Config.GameTimePrice + 140, (int)resources.Gold);
            Assert.Equal(27, (int)resources.Nuts);
            Assert.Equal(Config.HealthCount, resources.Health.Value.Data.Count);
            Assert.Equal(2, (int)resources.Level);
            Assert.Equal(2, PersistentStorage.data.Level);

            Assert.True(SpendHealth());
            // Without HealthReturned the spent point stays spent, while the level still advances,
            // to 3.
            GlobalEventBus.Send(new LevelFinishedEvent { CoinsEarned = 10, NutsEarned = 1 });
            Assert.Equal(Config.HealthCount - 1, resources.Health.Value.Data.Count);
            Assert.Equal(3, PersistentStorage.data.Level);
        }

        [Fact]
        public void SavedProgressComesBackOnTheNextRunUntilReset()
        {
            StartGame();
            var resources = DataBase.instance.ResourcesData;
            resources.Gold.Value = 500;
            resources.Nuts.Value = 30;
            resources.Level.Value = 7;
            resources.Health.Value = resources.Health.Value.Full();
            Assert.True(SpendHealth());
            // Setting count on a new BoosterData writes through by type, as the read of a fresh
            // BoosterData after the restart shows.
            new BoosterData { type = BoosterType.ARMOR_ENABLE }.count = 2;
            PersistentStorage.data.CompletedQuests.Add(3);
            PersistentStorage.Save();

            Restart();
            resources = DataBase.instance.ResourcesData;
            Assert.Equal(500, (int)resources.Gold);
            Assert.Equal(30, (int)resources.Nuts);
            Assert.Equal(7, (int)resources.Level);
            Assert.Equal(7, PersistentStorage.data.Level);
            Assert.Equal(Config.HealthCount - 1, resources.Health.Value.Data.Count);
            Assert.Equal(2, new BoosterData { type = BoosterType.ARMOR_ENABLE }.count);
            Assert.Equal(0, new BoosterData { type = BoosterType.GOLD_ENABLE }.count);
            Assert.Equal(new[] { 3 }, PersistentStorage.data.CompletedQuests);

            // A reset that drops the data, followed by a restart, gives a new player again: no
            // gold, 26 nuts, level 1 and three points short of full.
            PersistentStorage.Reset(dropData: true);
            Restart();
            resources = DataBase.instance.ResourcesData;
            Assert.Equal(0, (int)resources.Gold);
            Assert.Equal(26, (int)resources.Nuts);
            Assert.Equal(1, PersistentStorage.data.Level);
            Assert.Equal(Config.HealthCount - 3, resources.Health.Value.Data.Count);
            Assert.Equal(0, new BoosterData { type = BoosterType.ARMOR_ENABLE }.count);
            Assert.Empty(PersistentStorage.data.CompletedQuests);
        }
    }
}
