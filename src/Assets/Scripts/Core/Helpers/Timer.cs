using System;
using Assets.Scripts.Base.Services.UI.ViewModel;

namespace Assets.Scripts.Core.Helpers
{
    /// <summary>
    /// Countdown from _baseTime in scaled time. While running it ticks itself on
    /// UnityEvents.OnUpdate; at zero it stops and raises OnTimeOver.
    /// </summary>
    public class Timer
    {
        public float _baseTime;
        public readonly BindingProperty<float> TimeLeft = new BindingProperty<float>();
        public event Action OnTimeOver;

        /// <summary>
        /// Time counted off since the last start, less the time added. TimeLeft follows _baseTime
        /// minus this, so a new base time counts from the next tick.
        /// </summary>
        private float _elapsed;
        private bool _running;

        public Timer(float baseTime)
        {
            _baseTime = baseTime;
            TimeLeft.Value = baseTime;
        }

        /// <summary>
        /// Counts down from the full base time.
        /// </summary>
        public void Start()
        {
            _elapsed = 0;
            TimeLeft.Value = _baseTime;
            Resume();
        }

        public void Stop()
        {
            if (!_running)
                return;
            _running = false;
            UnityEvents.OnUpdate -= Tick;
        }

        /// <summary>
        /// Goes on from the time left.
        /// </summary>
        public void Resume()
        {
            if (_running)
                return;
            _running = true;
            // Touching the instance makes sure the host that raises OnUpdate exists.
            var events = UnityEvents.instance;
            UnityEvents.OnUpdate += Tick;
        }

        public void Restart()
        {
            Stop();
            Start();
        }

        public void AddTime(float time)
        {
            _elapsed -= time;
            TimeLeft.Value = Math.Max(0f, _baseTime - _elapsed);
        }

        private void Tick(float deltaTime)
        {
            _elapsed += deltaTime;
            if (_elapsed < _baseTime)
            {
                TimeLeft.Value = _baseTime - _elapsed;
                return;
            }
            _elapsed = _baseTime;
            TimeLeft.Value = 0;
            Stop();
            OnTimeOver.SafeInvoke();
        }
    }
}
