// Part of the UnityEngine 2D physics stand-in (engine not rebuilt): the geometry of one world-space shape.
// A shape is a rounded axis-aligned box: half extents (hx, hy) grown by a radius r. A box has r = 0, a circle has
// hx = hy = 0, a ray's point has all three 0. Two such shapes overlap exactly when the centre of one lies inside the
// other grown by it (the Minkowski sum, again a rounded box), which keeps overlap, push-out and casts to one routine.
using System;

namespace UnityEngine
{
    internal struct Shape2D
    {
        public float cx;
        public float cy;
        public float hx;
        public float hy;
        public float r;

        public Shape2D(float cx, float cy, float hx, float hy, float r)
        {
            this.cx = cx;
            this.cy = cy;
            this.hx = hx;
            this.hy = hy;
            this.r = r;
        }

        public Shape2D MovedBy(float dx, float dy)
        {
            return new Shape2D(cx + dx, cy + dy, hx, hy, r);
        }

        /// <summary>
        /// Signed depth of a into b along the axis of least penetration (negative: the gap between them), and the unit
        /// normal (nx, ny) pointing from b toward a, i.e. the way to push a out.
        /// </summary>
        public static float Penetration(Shape2D a, Shape2D b, out float nx, out float ny)
        {
            float dx = a.cx - b.cx;
            float dy = a.cy - b.cy;
            float qx = Math.Abs(dx) - (a.hx + b.hx);
            float qy = Math.Abs(dy) - (a.hy + b.hy);
            float radius = a.r + b.r;
            if (qx > 0f && qy > 0f)
            {
                float len = (float)Math.Sqrt(qx * qx + qy * qy);
                nx = Math.Sign(dx) * qx / len;
                ny = Math.Sign(dy) * qy / len;
                return radius - len;
            }
            if (qx > qy)
            {
                nx = dx < 0f ? -1f : 1f;
                ny = 0f;
                return radius - qx;
            }
            nx = 0f;
            ny = dy < 0f ? -1f : 1f;
            return radius - qy;
        }

        /// <summary>
        /// First time t in [0, maxT] at which a, moving along the unit direction (dx, dy), touches b; a must start
        /// outside b. The normal points from b toward a at that moment.
        /// </summary>
        public static bool Sweep(Shape2D a, float dx, float dy, float maxT, Shape2D b, out float t, out float nx, out float ny)
        {
            float ox = a.cx - b.cx;
            float oy = a.cy - b.cy;
            float hx = a.hx + b.hx;
            float hy = a.hy + b.hy;
            float radius = a.r + b.r;
            t = float.PositiveInfinity;
            nx = 0f;
            ny = 0f;
            TryBox(ox, oy, dx, dy, hx + radius, hy, ref t, ref nx, ref ny);
            if (radius > 0f)
            {
                TryBox(ox, oy, dx, dy, hx, hy + radius, ref t, ref nx, ref ny);
                TryCircle(ox, oy, dx, dy, hx, hy, radius, ref t, ref nx, ref ny);
                TryCircle(ox, oy, dx, dy, -hx, hy, radius, ref t, ref nx, ref ny);
                TryCircle(ox, oy, dx, dy, hx, -hy, radius, ref t, ref nx, ref ny);
                TryCircle(ox, oy, dx, dy, -hx, -hy, radius, ref t, ref nx, ref ny);
            }
            return !float.IsInfinity(t) && t <= maxT;
        }

        private static void TryBox(float ox, float oy, float dx, float dy, float ex, float ey, ref float best, ref float nx, ref float ny)
        {
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            float enterNx = 0f;
            float enterNy = 0f;
            if (!Slab(ox, dx, ex, ref tMin, ref tMax, out bool xEnters))
                return;
            if (xEnters)
            {
                enterNx = dx > 0f ? -1f : 1f;
            }
            if (!Slab(oy, dy, ey, ref tMin, ref tMax, out bool yEnters))
                return;
            if (yEnters)
            {
                enterNx = 0f;
                enterNy = dy > 0f ? -1f : 1f;
            }
            if (enterNx == 0f && enterNy == 0f)
                return; // starts inside: not a sweep hit
            if (tMin < best)
            {
                best = tMin;
                nx = enterNx;
                ny = enterNy;
            }
        }

        /// <summary>Clips [tMin, tMax] to one slab |o + d t| &lt;= e; entered tells whether this slab raised tMin.</summary>
        private static bool Slab(float o, float d, float e, ref float tMin, ref float tMax, out bool entered)
        {
            entered = false;
            if (Math.Abs(d) < 1e-9f)
                return Math.Abs(o) <= e;
            float t1 = (-e - o) / d;
            float t2 = (e - o) / d;
            if (t1 > t2)
            {
                float swap = t1;
                t1 = t2;
                t2 = swap;
            }
            if (t1 >= tMin)
            {
                tMin = t1;
                entered = true;
            }
            if (t2 < tMax)
                tMax = t2;
            return tMin <= tMax;
        }

        private static void TryCircle(float ox, float oy, float dx, float dy, float px, float py, float radius, ref float best, ref float nx, ref float ny)
        {
            float mx = ox - px;
            float my = oy - py;
            float b = mx * dx + my * dy;
            float c = mx * mx + my * my - radius * radius;
            if (c <= 0f || b >= 0f)
                return;
            float disc = b * b - c;
            if (disc < 0f)
                return;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t >= best)
                return;
            best = t;
            nx = (mx + dx * t) / radius;
            ny = (my + dy * t) / radius;
        }

        /// <summary>The point where a (at its current centre) meets b's surface, given the normal from b toward a.</summary>
        public static Vector2 ContactPoint(Shape2D a, Shape2D b, float nx, float ny)
        {
            if (b.r > 0f)
                return new Vector2(b.cx + Clamp(a.cx - b.cx, b.hx) + nx * b.r, b.cy + Clamp(a.cy - b.cy, b.hy) + ny * b.r);
            if (a.r > 0f)
                return new Vector2(a.cx - nx * a.r, a.cy - ny * a.r);
            return new Vector2(b.cx + Clamp(a.cx - b.cx, b.hx), b.cy + Clamp(a.cy - b.cy, b.hy));
        }

        private static float Clamp(float v, float e)
        {
            return v < -e ? -e : (v > e ? e : v);
        }
    }
}
