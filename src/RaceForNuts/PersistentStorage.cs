using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using UnityEngine;

namespace RaceForNuts
{
    /// <summary>
    /// The player's saved progress: read from Config.PersistentStorageFileName under
    /// Application.persistentDataPath on first use, written there as JSON by Save.
    /// </summary>
    public static class PersistentStorage
    {
        public enum TutorialStep
        {
            None,
            Complete
        }

        [Serializable]
        public class Data
        {
            /// <summary>
            /// DataBase's resources: gold, nuts and level are written with them.
            /// </summary>
            public ResourcesData Resources = new ResourcesData();

            // JsonUtility writes no DateTime, so the energy and litter times are kept here as UTC
            // ticks by Save and put back by Load.
            public long HealthChargedTime;
            public int HealthBonusCount;
            public int HealthChargeTime;
            public long GarbageChargedTime;

            public TutorialStep TutorialStep;
            public List<bool> RemovedGargabe = new List<bool>();
            public List<int> CompletedQuests = new List<int>();
            public bool NotificationState = true;
            public string FaceBookId;

            /// <summary>
            /// Per friend: when lives were last asked from and sent to them (Unix seconds).
            /// </summary>
            public List<LifeRequestsController.LifeRequestData> LifeRequestsData = new List<LifeRequestsController.LifeRequestData>();

            /// <summary>
            /// Booster counts by (int)BoosterType.
            /// </summary>
            public List<int> BoostersCount = new List<int>();

            /// <summary>
            /// The level of ResourcesData, so both names always give the same value.
            /// </summary>
            public int Level
            {
                get { return Resources.Level; }
            }

            public int GetBoostersCount(BoosterType type)
            {
                return (int) type < BoostersCount.Count ? BoostersCount[(int) type] : 0;
            }

            public void SetBoostersCount(BoosterType type, int count)
            {
                while (BoostersCount.Count <= (int) type)
                {
                    BoostersCount.Add(0);
                }
                BoostersCount[(int) type] = count;
            }
        }

        private static Data _data;

        public static Data data
        {
            get
            {
                if (_data == null)
                {
                    Load();
                }
                return _data;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, Config.PersistentStorageFileName); }
        }

        /// <summary>
        /// Reads the saved file again; without one, the data of a new player.
        /// </summary>
        internal static void Load()
        {
            _data = new Data();
            if (!File.Exists(FilePath))
            {
                return;
            }
            JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), _data);
            _data.Resources.Health.Value = new Health(new DateTime(_data.HealthChargedTime, DateTimeKind.Utc),
                _data.HealthBonusCount, _data.HealthChargeTime);
            _data.Resources.Garbage.Value = new GarbageAppearance(new DateTime(_data.GarbageChargedTime, DateTimeKind.Utc));
        }

        public static void Save()
        {
            var health = data.Resources.Health.Value;
            _data.HealthChargedTime = health.ChargedTime.ToUniversalTime().Ticks;
            _data.HealthBonusCount = health.BonusCount;
            _data.HealthChargeTime = health.HealthChargeTime;
            _data.GarbageChargedTime = _data.Resources.Garbage.Value.ChargedTime.ToUniversalTime().Ticks;
            File.WriteAllText(FilePath, JsonUtility.ToJson(_data));
        }

        /// <summary>
        /// Starts over with the data of a new player. dropData also deletes the saved file at once;
        /// otherwise it is replaced at the next Save.
        /// </summary>
        public static void Reset(bool dropData)
        {
            _data = new Data();
            if (dropData)
            {
                File.Delete(FilePath);
            }
        }
    }
}
