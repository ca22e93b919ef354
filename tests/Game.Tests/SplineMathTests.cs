/*
 * Checks the SplineMath helpers against values worked out by hand on one four-point curve, P0 to
 * P3. The tests need no engine frames.
 */
using SplineMath;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SplineMathTests
    {
        private static readonly Vector2 P0 = new Vector2(0, 0), P1 = new Vector2(1, 1), P2 = new Vector2(3, 1), P3 = new Vector2(4, 0);

        [Fact]
        public void CatmullRomRunsFromSecondToThirdPointWithItsNormalAcrossTheCurve()
        {
            Approx.Equal(P1, Catmulrom.Point(P0, P1, P2, P3, 0f));
            Approx.Equal(P2, Catmulrom.Point(P0, P1, P2, P3, 1f));
            // Catmull-Rom at t = 0.5 is (-P0 + 9·P1 + 9·P2 - P3) / 16. That gives x = (0 + 9 + 27
            // - 4) / 16 = 2 and y = 18 / 16 = 1.125.
            Approx.Equal(new Vector2(2f, 1.125f), Catmulrom.Point(P0, P1, P2, P3, 0.5f));
            Assert.Equal(5f, Catmulrom.Value(0f, 5f, 7f, 9f, 0f));
            // On a straight line along x the normal is the y axis (the backward chord turned left).
            Approx.Equal(new Vector2(0f, -1f), Catmulrom.Normal(new Vector2(-1, 0), Vector2.zero, Vector2.right, new Vector2(2, 0), 0.5f));
        }

        [Fact]
        public void HermiteWithoutTensionOrBiasIsCatmullRomAndFullTensionDropsTheTangents()
        {
            Assert.Equal(Catmulrom.Value(0f, 1f, 3f, 4f, 0.3f), Hermite.GetValue(0f, 1f, 3f, 4f, 0.3f, 0f, 0f), 4);
            // With zero tangents the midpoint is the plain average of the inner values, (1 + 3) /
            // 2 = 2, no matter the outer 0 and 10.
            Assert.Equal(2f, Hermite.GetValue(0f, 1f, 3f, 10f, 0.5f, 1f, 0f), 4);
            Approx.Equal(new Vector2(3, 1), Hermite.Point(P0, P1, P2, P3, 1f, 0.5f, 0.5f));
        }

        [Fact]
        public void BezierPassesItsEndsAndFindsTheClosestPoint()
        {
            // Parameters outside 0..1 give the curve's ends, P0 for -1 and P3 for 2.
            Approx.Equal(P0, QuadricBezier.Value(P0, P1, P2, P3, -1f));
            Approx.Equal(P3, QuadricBezier.Value(P0, P1, P2, P3, 2f));
            // (4, 3) projects onto the segment from the origin to (10, 0) at x = 4, which is 4/10
            // = 0.4 along it.
            Assert.Equal(0.4f, QuadricBezier.ProjectedValue(Vector2.zero, new Vector2(10, 0), new Vector2(4, 3)), 5);
            Approx.Equal(new Vector2(10, 0), QuadricBezier.ClosestPoint(Vector2.zero, new Vector2(10, 0), new Vector2(12, 3)));
            var onCurve = QuadricBezier.ClosestPoint(P0, P1, P2, P3, new Vector2(2, 5), 50);
            Assert.Equal(2f, onCurve.x, 1);
            Assert.Equal(0.75f, onCurve.y, 2);
            // A cubic Bézier's first derivative at t = 0 is 3·(p1 - p0) = 3.
            Assert.Equal(3f, QuadricBezier.GetFirstDerivative(0f, 1f, 2f, 3f, 0f), 5);
        }
    }
}
