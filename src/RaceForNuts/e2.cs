/*
 * GarbageAppearance and Health each store a regenerating count as one ChargedTime, the moment the
 * count will be full again. The current count is derived from how far ahead that moment lies, with
 * each started charge period being one missing unit. Spending moves ChargedTime later by a period
 * and adding moves it earlier. ResourcesData groups these with gold, nuts and level as binding
 * properties with starting defaults.
 */
using System;
using Assets.Scripts.Base.Services.UI.ViewModel;
using UnityEngine;

namespace RaceForNuts
{
    public struct GarbageAppearance
    {
        public const int MaxCount = 5;
        public const int AppearanceTimeout = 3 * 60 * 60; //3 hours

        public DateTime ChargedTime;

        public GarbageAppearance(DateTime chargeTime)
        {
            ChargedTime = chargeTime;
        }

        /// <summary>
        /// A past ChargedTime is first clamped to now, so the result is three hours after the later
        /// of now and the old time.
        /// </summary>
        public GarbageAppearance RemoveOne()
        {
            if (ChargedTime < DateTime.UtcNow)
            {
                ChargedTime = DateTime.UtcNow;
            }
            return new GarbageAppearance(ChargedTime + new TimeSpan(0, 3, 0, 0));
        }

        public int CurrentCount
        {
            get
            {
                var difference = ChargedTime.ToUniversalTime() - DateTime.UtcNow;
                double timeLeft = difference.TotalMilliseconds / 1000;
                if (timeLeft < 0)
                {
                    return MaxCount;
                }
                // With ChargedTime four hours ahead, 14400 / 10800 rounds up to 2, giving a count
                // of 3.
                return MaxCount - Mathf.CeilToInt((float) timeLeft/AppearanceTimeout);
            }
        }
    }
    public struct Health
    {
        public int HealthChargeTime;

        public static int HealthPrice = Config.HealthBuyPrice;
        public static int MaxHealthCount = Config.HealthCount;

        public readonly int BonusCount;
        public DateTime ChargedTime;

        public Health(DateTime ChargedTime, int BonusCount, int healthChargeTime) : this()
        {
            this.ChargedTime = ChargedTime;
            this.BonusCount = BonusCount;
            this.HealthChargeTime = healthChargeTime;
        }

        public Health Full()
        {
            return new Health(DateTime.UtcNow, BonusCount, GetHealthChargeTime(PersistentStorage.data.Level));
        }

        public Health AddOne()
        {
            int newBonusCount = BonusCount;
            DateTime newChargTime = ChargedTime;
            // When health is already full, this only moves ChargedTime to now; the bonus count is
            // not raised.
            if ((ChargedTime.ToUniversalTime() - DateTime.UtcNow).TotalMilliseconds < 0)
            {
                newChargTime = DateTime.UtcNow;
            }
            else
            {
                // With hours 0, minutes HealthChargeTime/60 and seconds HealthChargeTime%60, the
                // span is exactly HealthChargeTime seconds; 300 gives five minutes.
                newChargTime -= new TimeSpan(0, HealthChargeTime/60, HealthChargeTime%60);
            }
            return new Health(newChargTime, newBonusCount, GetHealthChargeTime(PersistentStorage.data.Level));
        }

        public Health SpendOne()
        {
            int newBonusCount = BonusCount;
            DateTime newChargTime = ChargedTime;
            // Bonus units are spent before any regenerating unit.
            if (newBonusCount > 0)
            {
                newBonusCount--;
            }
            else
            {
                if ((ChargedTime.ToUniversalTime() - DateTime.UtcNow).TotalMilliseconds < 0)
                {
                    newChargTime = DateTime.UtcNow;
                }
                // Starting full with 300 s charges, ChargedTime becomes now + 300, so a moment
                // later Data sees about 299.5 s left and counts one unit missing.
                newChargTime +=
                    new TimeSpan(0, HealthChargeTime/60, HealthChargeTime%60);
            }
            return new Health(newChargTime, newBonusCount, GetHealthChargeTime(PersistentStorage.data.Level));
        }

        /// <summary>
        /// Charge length in seconds: level 10 and below takes 300, 11 to 25 takes 600, and above 25
        /// takes 900.
        /// </summary>
        internal static int GetHealthChargeTime(int level)
        {
            int healthChargeTime = 5*60;
            if (level > 10)
            {
                healthChargeTime = 10*60;
            }
            if (level > 25)
            {
                healthChargeTime = 15 * 60;
            }
            return healthChargeTime;
        }


        public HealthData Data
        {
            get
            {
                var difference = ChargedTime.ToUniversalTime() - DateTime.UtcNow;
                double timeLeft = difference.TotalMilliseconds / 1000;
                if (timeLeft < 0)
                {
                    return new HealthData()
                    {
                        Count = MaxHealthCount + BonusCount,
                        TimeLeft = -1,
                    };
                }

                // Each started period is one missing unit, floored at zero before the bonus is
                // added; TimeLeft holds the seconds left on the unit charging now.
                int healthCount = Mathf.Max(0, MaxHealthCount - Mathf.CeilToInt((float)timeLeft / HealthChargeTime));
                double timeLeftForCurrentHealth = timeLeft % HealthChargeTime;
                return new HealthData()
                {
                    Count = healthCount + BonusCount,
                    TimeLeft = (float)timeLeftForCurrentHealth
                };
            }
            set
            {

            }
        }

        public struct HealthData
        {
            public int Count;
            public float TimeLeft;

            public string timerString
            {
                get
                {
                    int minutes = (int) (TimeLeft/60);
                    int seconds = (int) (TimeLeft%60);

                    // Seconds are zero-padded, so 125.7 seconds shows as 2:05.
                    return string.Format("{0}:{1:D2}", minutes, seconds);
                }
            }
        }
    }
    [Serializable]
    public class ResourcesData
    {
        public BindingProperty<int> Gold = new BindingProperty<int>();
        public BindingProperty<Health> Health = new BindingProperty<Health>();
        public BindingProperty<int> Nuts = new BindingProperty<int>();
        public BindingProperty<int> Level = new BindingProperty<int>();
        public BindingProperty<GarbageAppearance> Garbage = new BindingProperty<GarbageAppearance>();


        public ResourcesData()
        {
            Gold.Value = 0;
            Nuts.Value = 26;
            Level.Value = 1;
            // DateTime.Now has local kind, which ToUniversalTime converts when the count is read.
            // Ten minutes and five seconds is 605 s, which at 300 s per charge rounds up to three
            // missing units.
            this.Health.Value = new Health(DateTime.Now + new TimeSpan(0, 10, 5), 0, 300);

        }
    }
}
