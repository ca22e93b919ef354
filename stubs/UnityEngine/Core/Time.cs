// Stand-in for UnityEngine.Time (engine not rebuilt): advanced by Engine.Step; scaled and unscaled clocks.
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;
        private static float _fixedDeltaTime = 0.02f;
        private static float _timeScale = 1f;

        public static float deltaTime
        {
            get { return inFixedStep ? _fixedDeltaTime : frameDelta * _timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return frameDelta; }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        internal static double scaledClock;
        internal static double fixedClock;

        public static float time
        {
            get { return (float)(inFixedStep ? fixedClock : scaledClock); }
        }

        public static float unscaledTime { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return _timeScale; }
            // A negative scale becomes 0 here; Unity reports values out of range instead of
            // clamping them.
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void ResetState()
        {
            frameDelta = 0f;
            inFixedStep = false;
            _fixedDeltaTime = 0.02f;
            _timeScale = 1f;
            scaledClock = fixedClock = 0d;
            unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
