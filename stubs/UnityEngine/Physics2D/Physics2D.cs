// Stand-in for UnityEngine.Physics2D (engine not rebuilt): gravity, the queries the game makes (ray and box casts,
// box overlap) and the world registry of enabled colliders, bodies and distance joints. Queries see every enabled
// collider, triggers included. The per-step simulation is in Physics2DStep.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);

        /// <summary>Length used for an endless cast, so that fraction still orders hits.</summary>
        private const float EndlessLength = 100000f;

        /// <summary>Shapes this close to each other count as touching in casts and overlaps.</summary>
        private const float TouchSlop = 1e-4f;

        private static readonly List<Collider2D> _colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        private static readonly List<DistanceJoint2D> _joints = new List<DistanceJoint2D>();
        private static readonly List<RaycastHit2D> _hits = new List<RaycastHit2D>();

        /// <summary>Bumped whenever the cached shapes of the resting colliders may be out of date (see Collider2D.QueryShape).</summary>
        internal static int stamp;

        public static Vector2 gravity { get; set; } = DefaultGravity;

        /// <summary>
        /// Casts a ray from origin along direction; the hits, nearest first, go into results. A ray starting inside a
        /// collider hits it at distance 0 with the normal facing back along the ray. Returns the count.
        /// </summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results)
        {
            var shapes = new List<Shape2D> { new Shape2D(origin.x, origin.y, 0f, 0f, 0f) };
            return CastShapes(shapes, direction, float.PositiveInfinity, results, null, true);
        }

        /// <summary>
        /// Casts a box (centre origin, full size; angle ignored) along direction up to distance; the hits, nearest
        /// first, go into results. A zero direction or distance makes it a plain overlap test. Colliders the box
        /// starts in are hit at distance 0, with the normal pushing the box out of them. Returns the count.
        /// </summary>
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var shapes = new List<Shape2D> { BoxShape(origin, size) };
            return CastShapes(shapes, direction, distance, results, null, false);
        }

        /// <summary>The first enabled collider overlapping (or touching) the box (centre point, full size; angle ignored), or null.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle)
        {
            var box = BoxShape(point, size);
            foreach (var c in _colliders)
            {
                if (Shape2D.Penetration(box, c.QueryShape(out _), out _, out _) >= -TouchSlop)
                    return c;
            }
            return null;
        }

        /// <summary>Forgets every collider, body, joint and contact, and restores the default gravity.</summary>
        internal static void ResetState()
        {
            _colliders.Clear();
            _bodies.Clear();
            _joints.Clear();
            _hits.Clear();
            _pairs.Clear();
            gravity = DefaultGravity;
            stamp++;
        }

        internal static void Invalidate()
        {
            stamp++;
        }

        internal static IEnumerable<Collider2D> ActiveColliders()
        {
            return _colliders.ToArray();
        }

        internal static void AddCollider(Collider2D c)
        {
            AddOnce(_colliders, c);
        }

        internal static void RemoveCollider(Collider2D c)
        {
            _colliders.RemoveAll(x => ReferenceEquals(x, c));
        }

        internal static void AddBody(Rigidbody2D b)
        {
            AddOnce(_bodies, b);
            stamp++;
        }

        internal static void RemoveBody(Rigidbody2D b)
        {
            _bodies.RemoveAll(x => ReferenceEquals(x, b));
            stamp++;
        }

        internal static void AddJoint(DistanceJoint2D j)
        {
            AddOnce(_joints, j);
        }

        internal static void RemoveJoint(DistanceJoint2D j)
        {
            _joints.RemoveAll(x => ReferenceEquals(x, j));
        }

        private static void AddOnce<T>(List<T> list, T item) where T : class
        {
            foreach (var x in list)
            {
                if (ReferenceEquals(x, item))
                    return;
            }
            list.Add(item);
        }

        private static Shape2D BoxShape(Vector2 center, Vector2 size)
        {
            return new Shape2D(center.x, center.y, Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, 0f);
        }

        /// <summary>
        /// Casts the shapes together along direction up to distance against every enabled collider not attached to
        /// ignore; keeps each collider's nearest hit, sorts by distance and fills results. Returns the count.
        /// </summary>
        internal static int CastShapes(List<Shape2D> shapes, Vector2 direction, float distance, RaycastHit2D[] results, Rigidbody2D ignore, bool isRay)
        {
            _hits.Clear();
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = 0f;
            float dy = 0f;
            float maxT = 0f;
            if (len > 1e-9f)
            {
                dx = direction.x / len;
                dy = direction.y / len;
                maxT = Math.Max(0f, distance);
            }
            float fullLength = float.IsInfinity(maxT) ? EndlessLength : maxT;

            foreach (var c in _colliders)
            {
                Rigidbody2D body;
                var target = c.QueryShape(out body);
                if (ignore != null && ReferenceEquals(body, ignore))
                    continue;
                bool found = false;
                RaycastHit2D best = default(RaycastHit2D);
                foreach (var shape in shapes)
                {
                    RaycastHit2D hit;
                    if (!CastOne(shape, dx, dy, maxT, fullLength, c, target, isRay, out hit))
                        continue;
                    if (!found || hit.distance < best.distance)
                    {
                        best = hit;
                        found = true;
                    }
                }
                if (found)
                    _hits.Add(best);
            }

            _hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(_hits.Count, results.Length);
            for (int i = 0; i < count; i++)
                results[i] = _hits[i];
            _hits.Clear();
            return count;
        }

        private static bool CastOne(Shape2D shape, float dx, float dy, float maxT, float fullLength, Collider2D c, Shape2D target, bool isRay, out RaycastHit2D hit)
        {
            float nx;
            float ny;
            float depth = Shape2D.Penetration(shape, target, out nx, out ny);
            bool moving = dx != 0f || dy != 0f;
            if (isRay ? depth > 0f : depth >= -TouchSlop)
            {
                // starts inside (or touching)
                if (isRay && moving)
                {
                    hit = new RaycastHit2D(c, new Vector2(shape.cx, shape.cy), new Vector2(-dx, -dy), 0f, 0f);
                    return true;
                }
                hit = new RaycastHit2D(c, Shape2D.ContactPoint(shape, target, nx, ny), new Vector2(nx, ny), 0f, 0f);
                return true;
            }
            float t;
            if (!moving || !Shape2D.Sweep(shape, dx, dy, maxT, target, out t, out nx, out ny))
            {
                hit = default(RaycastHit2D);
                return false;
            }
            var moved = shape.MovedBy(dx * t, dy * t);
            hit = new RaycastHit2D(c, Shape2D.ContactPoint(moved, target, nx, ny), new Vector2(nx, ny), t, fullLength > 0f ? t / fullLength : 0f);
            return true;
        }
    }
}
