/*
 * Checks the path component's geometry on a three-node path placed at x = 10: its length, the
 * position and rotation at a fraction along it, the smooth variant, and the normal under a rotated
 * transform. A circular loop adds a closing segment and wraps the smoothing indices. Writing a
 * state to a kinematic body only moves the body after physics frames unless the last argument is
 * false.
 */
using RaceForNuts.Objects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The fractions passed to the state methods are parts of the total length, so 1.5f / 7f means
    /// 1.5 units along the path.
    /// </summary>
    public class PathTests : EngineTest
    {
        /// <summary>
        /// The nodes are local to the transform: (0,0) to (3,0) is 3 long and (3,0) to (3,4) is 4
        /// long, 7 in all, and world positions are offset by (10,0).
        /// </summary>
        private static Path ThreeNodePath(RaceForNuts.Objects.LoopType loop = RaceForNuts.Objects.LoopType.None)
        {
            var path = new GameObject("path").AddComponent<Path>();
            path.transform.position = new Vector3(10, 0, 0);
            path.points.Add(new PathNode { position = new Vector2(0, 0), rotation = 0 });
            path.points.Add(new PathNode { position = new Vector2(3, 0), rotation = 90 });
            path.points.Add(new PathNode { position = new Vector2(3, 4), rotation = 180 });
            path.Loop = loop;
            return path;
        }

        [Fact]
        public void ThreeNodesGiveLengthAndStateAlongTheWay()
        {
            var path = ThreeNodePath();
            Assert.Equal(7f, path.GetTotalLength(), 4);
            Vector2 position;
            float rotation;
            // At 1.5 units the first segment is half done, so the position is (1.5,0) + (10,0) and
            // the rotation is halfway from 0 to 90.
            path.GetStateAt(1.5f / 7f, out position, out rotation);
            Approx.Equal(new Vector2(11.5f, 0), position);
            Assert.Equal(45f, rotation, 3);
            // At 5 units the point is 2 into the 4-long second segment, which is halfway, giving
            // (3,2) + (10,0) = (13,2) and a rotation of 135.
            path.GetStateAt(5f / 7f, out position, out rotation);
            Approx.Equal(new Vector2(13, 2), position);
            Assert.Equal(135f, rotation, 3);
            path.GetSmoothStateAt(3f / 7f, out position, out rotation);
            Approx.Equal(new Vector2(13, 0), position);
            Assert.Equal(90f, rotation, 3);
        }

        [Fact]
        public void SmoothNormalTurnsWithThePath()
        {
            var path = ThreeNodePath();
            Vector2 position, normal, turned;
            float rotation;
            path.GetSmoothStateAt(1.5f / 7f, out position, out rotation, out normal);
            // Turning the path by 90° about z must turn the normal by 90° too, which maps (x, y)
            // to (−y, x).
            path.transform.eulerAngles = new Vector3(0, 0, 90);
            path.GetSmoothStateAt(1.5f / 7f, out position, out rotation, out turned);
            Approx.Equal(new Vector2(-normal.y, normal.x), turned);
        }

        [Fact]
        public void CircularPathClosesBackToItsFirstNode()
        {
            // Closing from (3,4) back to (0,0) adds a 5-long third line, so the total becomes 3 +
            // 4 + 5 = 12.
            var path = ThreeNodePath(RaceForNuts.Objects.LoopType.Circular);
            Assert.Equal(3, path.GetLineCount());
            Assert.Equal(12f, path.GetTotalLength(), 4);
            int i0, i2, i3;
            path.SmoothIndices(2, out i0, out i2, out i3);
            Assert.Equal(new[] { 1, 0, 1 }, new[] { i0, i2, i3 });
            path.Loop = RaceForNuts.Objects.LoopType.None;
            path.SmoothIndices(2, out i0, out i2, out i3);
            Assert.Equal(new[] { 1, 2, 2 }, new[] { i0, i2, i3 });
        }

        [Fact]
        public void StateIsWrittenToABody()
        {
            var path = ThreeNodePath();
            var body = new GameObject("platform").AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
            // A state written with the default last argument is not seen on the transform at once;
            // after two frames the body is at the path's end, (13,4), with a rotation of 180.
            path.SetStateToBody(1f, body);
            Approx.Equal(Vector3.zero, body.transform.position);
            Frames(2);
            Approx.Equal(new Vector3(13, 4, 0), body.transform.position);
            Assert.Equal(180f, body.transform.eulerAngles.z, 3);
            // With false as the last argument the state at 0 is applied to the transform at once,
            // at the path's world start, (10,0).
            path.SetStateToBody(0f, body, false);
            Approx.Equal(new Vector3(10, 0, 0), body.transform.position);
        }
    }
}
