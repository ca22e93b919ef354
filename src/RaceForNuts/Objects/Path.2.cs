/*
 * Stores an ordered list of nodes in local space and turns a progress value from 0 to 1 over the
 * whole length into a world position and rotation. This is done either by linear interpolation
 * between two nodes or by a Catmull-Rom spline through four. Segments are consecutive node pairs,
 * plus a closing segment back to node 0 when Loop is Circular. Lookups divide each segment's
 * length by the total length, find the segment whose cumulative share reaches the progress, and
 * rescale progress to a fraction inside it. SetStateToBody applies the result to a Rigidbody2D.
 */
using Assets.Scripts.GameV2.Objects.Enemy;
using SplineMath;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RaceForNuts.Objects
{
    public enum LoopType
    {
        None = 0,
        Circular = 1,
        PingPong = 2
    }

    public class Path<TPathNode> : BaseEnemy where TPathNode : PathNode
    {
        public List<TPathNode> points = new List<TPathNode>();
        public LoopType Loop;
        public bool Smooth;

        public Path()
            : base()
        {
        }

        public int GetLineCount()
        {
            // For example, 4 nodes give 3 segments, or 4 with Circular, where the last segment
            // joins node 3 back to node 0.
            var count = points.Count - 1;

            if (Loop == LoopType.Circular)
                ++count;

            return count;
        }

        public int GetNext(int index)
        {
            // The wrap to 0 is only reached for the closing Circular segment, since the segment
            // loops stop earlier otherwise.
            return (index + 1) % points.Count;
        }

        public float GetTotalLength()
        {
            var length = 0f;

            for (int i = 0; i < GetLineCount(); i++)
            {
                var node = points[i];
                var nextNode = points[GetNext(i)];

                // Lengths are measured between local node positions, so the object's scale is not
                // included.
                length += (node.position - nextNode.position).magnitude;
            }

            return length;
        }

        [ContextMenu("Reverse")]
        public void Reverse()
        {
            // Reversing the list makes progress run the other way along the same path.
            points.Reverse();
        }

        protected void GetPoints(ref float progress, out PathNode a, out PathNode b)
        {
            var totalLength = GetTotalLength();
            var currentLength = 0f;

            for (int i = 0; i < GetLineCount(); i++)
            {
                var node = points[i];
                var nextNode = points[GetNext(i)];

                var nodeLength = (node.position - nextNode.position).magnitude;
                // Example: segments of length 2 and 6 give shares of 0.25 and 0.75. Progress 0.5
                // then falls in the second segment and becomes InverseLerp(0.25, 1, 0.5) = 1/3.
                var length = nodeLength / totalLength;

                // Because of >=, progress exactly on a boundary belongs to the earlier segment at
                // local fraction 1.
                if (currentLength + length >= progress)
                {
                    a = (PathNode)node;
                    b = (PathNode)nextNode;
                    progress = Mathf.InverseLerp(currentLength, currentLength + length, progress);
                    return;
                }

                currentLength += length;
            }

            // Reached only when progress exceeds the summed shares (above 1 or rounding); falls
            // back to the last segment (the closing one when Circular) with progress pinned to 1.
            a = (PathNode)points[GetLineCount() - 1];
            b = (PathNode)points[GetNext(GetLineCount() - 1)];
            progress = 1f;
        }

        /// <summary>
        /// Walks the segments the same way as GetPoints but returns the segment's start index. On
        /// overrun it returns the last node index with progress set to 1.
        /// </summary>
        private int GetIndexAt(ref float progress)
        {
            var totalLength = GetTotalLength();
            var currentLength = 0f;

            for (int i = 0; i < GetLineCount(); i++)
            {
                var node = points[i];
                var nextNode = points[GetNext(i)];

                var nodeLength = (node.position - nextNode.position).magnitude;
                var length = nodeLength / totalLength;

                if (currentLength + length >= progress)
                {
                    progress = Mathf.InverseLerp(currentLength, currentLength + length, progress);
                    return i;
                }

                currentLength += length;
            }
            progress = 1f;
            return points.Count - 1;
        }

        protected virtual void OnDrawGizmos()
        {
            Gizmos.color = Color.green;

            // Drawing through the local-to-world matrix makes the gizmos follow the object's
            // transform.
            Gizmos.matrix = transform.localToWorldMatrix;

            for (int i = 0; i < points.Count; i++)
            {
                var node = points[i];
                Gizmos.DrawCube(node.position, Vector3.one * 0.3f);
            }

            for (int i = 0; i < GetLineCount(); i++)
            {
                var node = points[i];
                var nextNode = points[GetNext(i)];

                Gizmos.DrawLine(node.position, nextNode.position);
            }
        }

        public void SetStateToBody(float progress, Rigidbody2D body, bool kinematicMove = true)
        {
            if (body == null)
                return;

            Vector2 position;

            float rotation;
            
            if(!Smooth)
                GetStateAt(progress, out position, out rotation);
            else
                GetSmoothStateAt(progress, out position, out rotation);

            Vector3 position3 = position;
            // Keeps the body's own z depth, since the path is 2D.
            position3.z = body.transform.position.z;

            // MovePosition and MoveRotation move the body during physics. In edit mode, or when
            // kinematicMove is false, the transform is also set directly so the change applies at
            // once.
            body.MovePosition(position);
            body.MoveRotation(rotation);

            if (!Application.isPlaying || !kinematicMove)
            {
                body.transform.position = position3;

                var eulerAngles = body.transform.eulerAngles;
                eulerAngles.z = rotation;
                body.transform.eulerAngles = eulerAngles;
            }
        }

        public void GetSmoothStateAt(float progress, out Vector2 position, out float rotation)
        {
            int i0, i1, i2, i3;

            // i1 becomes the segment start, and progress is rewritten to the fraction inside that
            // segment, which is passed with nodes i0 to i3 to the spline.
            i1 = GetIndexAt(ref progress);
            SmoothIndices(i1, out i0, out i2, out i3);

            position = transform.TransformPoint(
                SplineMath.Catmulrom.Point(
                points[i0].position,
                points[i1].position,
                points[i2].position,
                points[i3].position, progress));
            // Adding the object's z rotation lets the whole path be turned with its transform.
            rotation = SplineMath.Catmulrom.Value(
                    points[i0].rotation,
                    points[i1].rotation,
                    points[i2].rotation,
                    points[i3].rotation, progress) + transform.eulerAngles.z;
        }

        public void GetSmoothStateAt(float progress, out Vector2 position, out float rotation, out Vector2 normal)
        {
            int i0, i1, i2, i3;

            i1 = GetIndexAt(ref progress);
            SmoothIndices(i1, out i0, out i2, out i3);

            position = transform.TransformPoint(
                SplineMath.Catmulrom.Point(
                points[i0].position,
                points[i1].position,
                points[i2].position,
                points[i3].position, progress));
            rotation = SplineMath.Catmulrom.Value(
                    points[i0].rotation,
                    points[i1].rotation,
                    points[i2].rotation,
                    points[i3].rotation, progress) + transform.eulerAngles.z;
            // Catmull-Rom normal sampled with a small step of 0.001, turned into world space.
            normal = transform.rotation * (Vector3)SplineMath.Catmulrom.Normal(
                    points[i0].position,
                    points[i1].position,
                    points[i2].position,
                    points[i3].position, progress, 0.001f);
        }

        /// <summary>
        /// Picks the node before i1 and the two after it. With 5 nodes and i1 = 4, Circular wraps
        /// these to 3, 0, 1, while the other modes clamp them to 3, 4, 4, repeating the end node.
        /// </summary>
        public void SmoothIndices(int i1, out int i0, out int i2, out int i3)
        {
            i0 = i1 - 1;
            i2 = i1 + 1;
            i3 = i1 + 2;

            switch (Loop)
            {
                case LoopType.Circular:
                    LoopInt(ref i0, points.Count);
                    LoopInt(ref i2, points.Count);
                    LoopInt(ref i3, points.Count);
                    break;
                // PingPong uses the same clamping as None.
                case LoopType.PingPong:
                    ClampInt(ref i0, points.Count);
                    ClampInt(ref i2, points.Count);
                    ClampInt(ref i3, points.Count);
                    break;
                default:
                    ClampInt(ref i0, points.Count);
                    ClampInt(ref i2, points.Count);
                    ClampInt(ref i3, points.Count);
                    break;
            }
        }

        void ClampInt(ref int input, int count)
        {
            if (input < 0)
                input = 0;
            if (input >= count)
                input = count - 1;
        }

        void PinPongInt(ref int input, int count)
        {
            if (input < 0)
                input = -input;
            if (input >= count)
                input = input - input % (count + 1);
        }

        void LoopInt(ref int input, int count)
        {
            // Repeated subtraction and addition handle offsets more than one count away. count
            // must be positive for the loops to end.
            while (input >= count)
                input = input - count;
            while (input < 0)
                input = input + count;
        }

        public void GetStateAt(float progress, out Vector2 position, out float rotation)
        {
            PathNode pn0, pn1;

            // Progress is copied because GetPoints rewrites it to the local fraction.
            var p = progress;
            GetPoints(ref p, out pn0, out pn1);

            position = transform.TransformPoint(Vector2.Lerp(pn0.position, pn1.position, p));
            // LerpAngle takes the shorter way round. For example, blending from 350 to 10 degrees
            // passes through 0 rather than 180.
            rotation = Mathf.LerpAngle(pn0.rotation + transform.eulerAngles.z, pn1.rotation + transform.eulerAngles.z, p);
        }
    }
}
