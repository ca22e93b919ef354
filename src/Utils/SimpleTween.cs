using System.Collections;
using UnityEngine;

namespace Utils
{
    public static class SimpleTween
    {
        /// <summary>
        /// Moves and scales the object from where it is to the target over duration seconds of
        /// unscaled time. timeEasing shapes the progress, and each channel's own easing, if any,
        /// shapes it again. positionFunc, when set, is read every frame in place of position. Stops
        /// early if the object is destroyed.
        /// </summary>
        public static IEnumerator Move(GameObject gameObject, TargetTransform target, float duration, Easing.EasingFunc timeEasing)
        {
            var transform = gameObject.transform;
            var startPosition = transform.position;
            var startScale = transform.localScale;
            float time = 0;
            while (true)
            {
                float progress = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
                float eased = timeEasing == null ? progress : timeEasing(progress);

                if (target.positionFunc != null || target.position.HasValue)
                {
                    var endPosition = target.positionFunc != null ? target.positionFunc() : target.position.Value;
                    float k = target.positionEasing == null ? eased : target.positionEasing(eased);
                    transform.position = Vector3.LerpUnclamped(startPosition, endPosition, k);
                    var noisy = target.positionEasing?.Target as Easing.Noisy;
                    if (noisy != null)
                    {
                        var path = endPosition - startPosition;
                        transform.position += new Vector3(-path.y, path.x, 0).normalized * noisy.noise(eased);
                    }
                }
                if (target.scale.HasValue)
                {
                    float k = target.scaleEasing == null ? eased : target.scaleEasing(eased);
                    transform.localScale = Vector3.LerpUnclamped(startScale, target.scale.Value, k);
                }

                if (progress >= 1f)
                    yield break;
                yield return null;
                if (gameObject == null)
                    yield break;
                time += Time.unscaledDeltaTime;
            }
        }
    }
}
