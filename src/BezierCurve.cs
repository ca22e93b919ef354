using SplineMath;
using UnityEngine;

/// <summary>
/// A chain of cubic Bezier segments in this object's local space: points 0..3 make the first
/// segment, 3..6 the second, and so on. BezierFollower samples it by a fraction from 0 to 1.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    public Vector2[] points = new Vector2[4];

    /// <summary>
    /// The fraction is spread evenly over the segments, e.g. with two segments 0.75 is the middle
    /// of the second one. The point is in world space.
    /// </summary>
    public Vector3 GetPointAt(float t)
    {
        var segments = (points.Length - 1) / 3;
        var scaled = Mathf.Clamp01(t) * segments;
        var segment = Mathf.Min((int)scaled, segments - 1);
        var i = segment * 3;
        var local = QuadricBezier.Value(points[i], points[i + 1], points[i + 2], points[i + 3], scaled - segment);
        return transform.TransformPoint(local);
    }
}
