/*
 * Turns HeatmapData into a grid of unit cells, each counting events by type. Each recorded point
 * marks its cell, and consecutive points are joined by a line of Position marks so the path stays
 * continuous. GetCell creates cells on first access. The grid can be exported as JSON, or drawn
 * into a texture in which each cell's colour sums the per-type colours weighted by its count
 * relative to that type's highest count in any cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RaceForNuts
{
    public class HeatmapGrid
    {
        /// <summary>
        /// Used as a dictionary key, relying on the struct's default value equality over x and y.
        /// </summary>
        public struct IntVec2
        {
            public int x;

            public int y;

            public IntVec2(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public static IntVec2 Min(IntVec2 a, IntVec2 b)
            {
                return new IntVec2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
            }

            public static IntVec2 Max(IntVec2 a, IntVec2 b)
            {
                return new IntVec2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
            }

            public static IntVec2 operator +(IntVec2 left, IntVec2 right)
            {
                return new IntVec2(left.x + right.x , left.y + right.y);
            }

            public static IntVec2 operator - (IntVec2 left, IntVec2 right)
            {
                return new IntVec2(left.x - right.x, left.y - right.y);
            }
        }

        public class HeatMapCell
        {
            /// <summary>
            /// One counter per event type, indexed by the enum value, with Max entries.
            /// </summary>
            public int[] events; 
            public HeatMapCell()
            {
                events = new int[(int)HeatmapData.HeatmapEventType.Max];
            }

            public int this[HeatmapData.HeatmapEventType type]
            {
                get { return events[(int)type]; }
            }

            public void Add(HeatMapCell cell)
            {
                for (int i = 0; i < events.Length; i++)
                {
                    events[i] += cell.events[i];
                }
            }

            /// <summary>
            /// Combines the two cells slot by slot; passing Mathf.Max keeps each type's highest
            /// count.
            /// </summary>
            public void Agregate(HeatMapCell cell , Func<int, int, int> agregateFunc)
            {
                for (int i = 0; i < events.Length; i++)
                {
                    events[i] = agregateFunc(events[i],cell.events[i]);
                }
            }
        }

        Dictionary<IntVec2, HeatMapCell> cells;
    
        public HeatmapGrid(HeatmapData data)
        {
            cells = new Dictionary<IntVec2, HeatMapCell>();
            // Null for the first point, so no line is drawn before it.
            IntVec2? previousPoint = null;
            for (int i = 0; i < data.points.Count; i++)
            {
                var point = data.points[i];
                // Rounds down, so -0.9 lands in cell -1 and 0.9 in cell 0, every cell one unit wide.
                var ivec = ToIntVec(point.position);
                // place event to grid
                Add(ivec.x, ivec.y, point.type, 1);
                // place positition marks
                if (point.type != HeatmapData.HeatmapEventType.Position)
                    Add(ivec.x, ivec.y, HeatmapData.HeatmapEventType.Position, 1);
                // draw line
                if (previousPoint != null)
                    AddLine(previousPoint.Value.x, previousPoint.Value.y, ivec.x, ivec.y, HeatmapData.HeatmapEventType.Position, 1);
                previousPoint = ivec;
            }
        }

        static IntVec2 ToIntVec(Vector2 v)
        {
            return new IntVec2((int)Math.Floor(v.x), (int)Math.Floor(v.y));
        }

        public  void Add(int x , int y , HeatmapData.HeatmapEventType type, int count = 1)
        {
            var cell = GetCell(x, y);
            // GetCell creates the cell if needed, so adding to a new coordinate always succeeds.
            cell.events[(int)type] += count;
        }

        // Bresenham's line algorithm
        public void AddLine(int x , int y, int x2 , int y2, HeatmapData.HeatmapEventType type, int count = 1)
        {
            // Start and end are kept so the loop can skip both endpoints, which already got their
            // marks from the points themselves. For example, (0,0) to (3,1) marks only (1,0) and
            // (2,1).
            var startX = x;
            var startY = y;
            var endX = x2;
            var endY = y2;
            int w = x2 - x;
            int h = y2 - y;
            int dx1 = 0, dy1 = 0, dx2 = 0, dy2 = 0;
            if (w < 0) dx1 = -1; else if (w > 0) dx1 = 1;
            if (h < 0) dy1 = -1; else if (h > 0) dy1 = 1;
            if (w < 0) dx2 = -1; else if (w > 0) dx2 = 1;
            int longest = Math.Abs(w);
            int shortest = Math.Abs(h);
            // When the vertical span is at least the horizontal one, including exact diagonals, y
            // becomes the major axis: the minor step moves only in y.
            if (!(longest > shortest))
            {
                longest = Math.Abs(h);
                shortest = Math.Abs(w);
                if (h < 0) dy2 = -1; else if (h > 0) dy2 = 1;
                dx2 = 0;
            }
            int numerator = longest >> 1;
            // Identical endpoints give longest 0, so one pass runs on the start cell and nothing
            // is added.
            for (int i = 0; i <= longest; i++)
            {
                if (x != startX || y != startY)
                {
                    if(x != endX || y != endY)
                        Add(x, y, type, count);
                }
                numerator += shortest;
                if (!(numerator < longest))
                {
                    numerator -= longest;
                    x += dx1;
                    y += dy1;
                }
                else
                {
                    x += dx2;
                    y += dy2;
                }
            }
        }

        public HeatMapCell GetCell(int x , int y)
        {
            // A lookup of an absent cell also stores a new empty cell, which then appears in JSON
            // and texture output.
            HeatMapCell cell = null;
            var ix = new IntVec2(x, y);
         
            if(cells.TryGetValue(ix, out cell))
            {
                return cell;
            }

            cell = new HeatMapCell();
            cells[ix] = cell;

            return cell;
        }

        public string GetJson(string mapId, int version)
        {
            // Builds text of the form {"mapName":…, "version":…, "events":[{"p":[x,y],"e":[counts
            // in enum order]},…]} by concatenation, listing cells in dictionary enumeration order.
            return "{" + $"\"mapName\":\"{mapId}\", \"version\":{version}" +
                ",\n\"events\":[" +
                string.Join(",\n",cells.Select(k=> "{" + $"\"p\":[{k.Key.x},{k.Key.y}], \"e\":[{string.Join(",",k.Value.events.Select(s=>s.ToString()).ToArray())}]" +  "}").ToArray())
                + "]" +
                "}";
        }

        public Texture2D GetTexture(Dictionary<HeatmapData.HeatmapEventType, Color> typeColors , out Vector3 offset)
        {
            // Start at the extremes so the first cell sets both corners.
            IntVec2 min = new IntVec2(int.MaxValue, int.MaxValue);
            IntVec2 max = new IntVec2(int.MinValue, int.MinValue);
            HeatMapCell totalEvents = new HeatMapCell();
            HeatMapCell maxEvents = new HeatMapCell();

            foreach (var c in cells)
            {
                IntVec2 cellPosition = c.Key;
                min = IntVec2.Min(min, cellPosition);
                max = IntVec2.Max(max, cellPosition);
                totalEvents.Add(c.Value);
                maxEvents.Agregate(c.Value, Mathf.Max);
            }

            IntVec2 diff = max - min;
            // Adds one because the range is inclusive; cells from x −2 to 3 need a width of 6.
            diff = diff + new IntVec2(1, 1);

            Texture2D tex = new Texture2D(diff.x, diff.y, TextureFormat.ARGB32 , true);
            Color[] pixels = new Color[diff.x * diff.y];
            foreach(var c in cells)
            {
                Color color = Color.clear;
                var pos = c.Key - min;
                int index = pos.x + pos.y * diff.x;
                foreach (var tc in typeColors)
                {
                   // Normalised per type: count divided by that type's maximum, or 0 if the type
                   // never occurs. The colours are added, so overlapping types sum.
                   float weight = maxEvents[tc.Key] > 0 ? (float)c.Value[tc.Key] / (float)maxEvents[tc.Key] : 0f;
                    color += tc.Value * weight;
                }
                // Row-major from the bottom row, which matches SetPixels; cells with no entry keep
                // the default transparent colour.
                pixels[pos.x + pos.y * diff.x] = color;
            }

            tex.SetPixels(pixels);
            tex.filterMode = FilterMode.Point;
            tex.Apply();

            // The grid coordinate of pixel (0,0), at one pixel per world unit, for placing the
            // texture.
            offset = new Vector2(min.x, min.y);

            return tex;
        }
    }
}
