using System;

namespace Utils
{
    /// <summary>
    /// Easing curves: each maps progress 0..1 to eased progress, 0 at 0 and 1 at 1.
    /// </summary>
    public static class Easing
    {
        public delegate float EasingFunc(float t);

        public static float InQuad(float t)
        {
            return t * t;
        }

        public static float InOutQuad(float t)
        {
            return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        }

        /// <summary>
        /// The curve with a noise across the path: as a position easing, SimpleTween moves the object
        /// noise(t) units sideways (screen pixels for UI); a noise that is 0 at 0 and 1 keeps the ends
        /// in place.
        /// </summary>
        public static EasingFunc WithNoise(EasingFunc easing, Func<float, float> noise)
        {
            return new Noisy { easing = easing, noise = noise }.Ease;
        }

        public class Noisy
        {
            public EasingFunc easing;
            public Func<float, float> noise;

            public float Ease(float t)
            {
                return easing(t);
            }
        }
    }
}
