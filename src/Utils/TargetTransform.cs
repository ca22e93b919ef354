/*
 * Tween target made of a nullable position or a position function, plus a nullable scale, each
 * with its own easing function.
 */
using System;
using UnityEngine;

namespace Utils
{
    public struct TargetTransform
    {
        //Position target
        public Vector3? position;
        public Func<Vector3> positionFunc;
        public Easing.EasingFunc positionEasing;

        //Scale target
        public Vector3? scale;
        public Easing.EasingFunc scaleEasing;
    }
}
