using UnityEngine;

namespace Assets.RaceForNuts
{
    public static class GameMath
    {
        /// <summary>
        /// Height reached by a body thrown up at upVelocity under gravity: v² / 2|g|.
        /// </summary>
        public static float GetJumpHeight(Vector2 gravity, float upVelocity)
        {
            return upVelocity * upVelocity / (2f * gravity.magnitude);
        }

        /// <summary>
        /// Upward speed that reaches height under gravity: √(2|g|h).
        /// </summary>
        public static float GetJumpVelocity(Vector2 gravity, float height)
        {
            return Mathf.Sqrt(2f * gravity.magnitude * height);
        }

        /// <summary>
        /// Crossing of the line through p1 with normal n1 and the line through p2 with normal n2;
        /// null when they are parallel.
        /// </summary>
        public static Vector2? LineIntersectionPointByNormals(Vector2 p1, Vector2 n1, Vector2 p2, Vector2 n2)
        {
            float det = n1.x * n2.y - n1.y * n2.x;
            if (Mathf.Approximately(det, 0f))
                return null;
            float c1 = Vector2.Dot(n1, p1);
            float c2 = Vector2.Dot(n2, p2);
            return new Vector2((c1 * n2.y - n1.y * c2) / det, (n1.x * c2 - c1 * n2.x) / det);
        }

        /// <summary>
        /// Crossing of the line through a0 and a1 with the line through b0 and b1; null when they
        /// are parallel.
        /// </summary>
        public static Vector2? LineIntersectionPoint(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1)
        {
            var da = a1 - a0;
            var db = b1 - b0;
            return LineIntersectionPointByNormals(a0, new Vector2(-da.y, da.x), b0, new Vector2(-db.y, db.x));
        }
    }
}
