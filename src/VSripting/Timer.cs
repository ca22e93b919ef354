/*
 * A repeating countdown for the scripting graph. FixedUpdate adds each step's time and fires
 * OnTick whenever Seconds is exceeded. After more ticks than RepeatCount it fires OnComplete and
 * stops. Being a BaseEnemy, it also freezes while its enemy state is Pause or Dead.
 */
using VSripting;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.GameV2.Objects.Enemy;

namespace VSripting
{
    [ToolScript]
    public class Timer : BaseEnemy
    {
        public bool Running = true;
        public float Seconds = 10f;
        public float RepeatCount = 1f;
        private float timeElapsed = 0;
        private int repeatsElapsed = 0;

        [ScriptEvent]
        public UnityEvent OnTick;

        [ScriptEvent]
        public UnityEvent OnComplete;

        void FixedUpdate()
        {
            if (!Running)
                return;
            if (SelfState == EnemyState.Pause)
                return;
            if (SelfState == EnemyState.Dead)
                return;

            // In FixedUpdate, deltaTime is the fixed step, so the count follows scaled physics
            // time.
            timeElapsed += Time.deltaTime;
            if (timeElapsed > Seconds)
            {
                // Time beyond Seconds is dropped rather than carried into the next period.
                timeElapsed = 0f;
                repeatsElapsed++;
                OnTick.Invoke();
                // The strict comparison means RepeatCount 1 gives two ticks: with Seconds 10,
                // OnTick fires at about 10 s and 20 s, and OnComplete fires right after the
                // second.
                if (repeatsElapsed > RepeatCount)
                {
                    repeatsElapsed = 0;
                    Running = false;
                    OnComplete.Invoke();
                }
            }
        }

        [ScriptMethod]
        public void Run()
        {
            Running = true;
        }

        [ScriptMethod]
        public void Stop()
        {
            // Keeps the elapsed time and tick count, so Run continues where it left off.
            Running = false;
        }

        [ScriptMethod]
        public void ResetTimer()
        {
            timeElapsed = 0;
            repeatsElapsed = 0;
        }

        [ScriptMethod]
        public void Restart()
        {
            ResetTimer();
            Run();
        }
    }
}
