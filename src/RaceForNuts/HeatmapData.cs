/*
 * Records a run as an ordered list of typed positions and keeps a bounding box around them. Order
 * matters because HeatmapGrid joins each point to the one before it.
 */
using RaceForNuts;
using System.Collections.Generic;
using UnityEngine;

namespace RaceForNuts
{
    [System.Serializable]
    public class HeatmapData
    {
        public Bounds bounds;

        public enum HeatmapEventType
        {
            [Tooltip("just position mark")]Position,
            [Tooltip("player died")]Death,
            [Tooltip("player restarted level")]Restart,
            [Tooltip("player exit from level")]Exit,
            [Tooltip("player take nut")]TakeNut,
            [Tooltip("player reach finish but not reach this level first")]Finish,
            [Tooltip("player reach the finish of level first")]Begin,
            /// <summary>
            /// Max counts the real event types and sizes the per-cell arrays; it is not an event
            /// itself.
            /// </summary>
            Max,
        }


        [System.Serializable]
        public struct HeatMapEntity
        {
            public HeatmapEventType type;
            public Vector2 position;
        }

        public List<HeatMapEntity> points = new List<HeatMapEntity>();

        public void AddPosition(Vector2 position, HeatmapEventType type)
        {
            // The first point resets the box to zero size at that point; otherwise the default box
            // at the origin would be stretched to include the origin.
            if (points.Count == 0)
            {
                bounds.size = Vector3.zero;
                bounds.center = position;
            }
            else
            {
                 // Later points only grow the box, which never shrinks.
                 bounds.Encapsulate(position);
            }

            points.Add(new HeatMapEntity() { position = position, type = type });
        }
    }
}
