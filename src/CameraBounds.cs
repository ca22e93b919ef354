/*
 * Keeps a circle clear of the edges of the polyline that the path points form through GetNext, and
 * draws an offset outline in the editor. CorrectPosition pushes a position out of every edge it
 * overlaps on the side opposite that edge's left normal. GetBound and Contains give a box around
 * the points. OnDrawGizmosSelected draws the edges shifted 12 units by GetEdge.
 */
using System.Collections.Generic;
using RaceForNuts;
using RaceForNuts.Objects;
using Assets.RaceForNuts;
using UnityEngine;

public class CameraBounds : Path
{
    private struct Data
    {
        public Vector2 normal;
        public float penetration;
        public Vector2 closestPoint;
    }

    private List<Data> tempData = new List<Data>();
    
    public Vector2 CorrectPosition(Vector2 position, float radius)
    {
        float sqrR = (radius)*(radius);

        Vector2 resultPosition = position;
        // Five passes are made because one push can move the circle into another edge, so overlaps
        // are checked again from the updated position.
        for (int i=0; i<5; i++){
            tempData.Clear();
            
            var error = Vector2.zero;
            var count = 0;
            for (int j=0; j<GetLineCount(); j++){
                var p0 = points[j].position+(Vector2)transform.position;
                var nextIdx = GetNext(j);
                var p1 = points[nextIdx].position+(Vector2)transform.position;

                
                var seg = p1-p0;
                var ttCenter = resultPosition - p0;
                var normal = new Vector2(-seg.y, seg.x); 
            
               
                // t is the center's projection onto the segment as a fraction of its length,
                // clamped so the closest point stays between p0 and p1.
                var nromVar = Vector2.Dot(seg, ttCenter) / seg.sqrMagnitude;
                var t = Mathf.Clamp01(nromVar);

                var projected = p0 + seg * t;

                var center = resultPosition - projected;

                
                // Only overlaps on the side opposite the left normal (-seg.y, seg.x) count. A
                // center exactly on the segment gives a dot of 0 and is skipped, so cLen is never
                // zero below. Example: segment (0,0)-(10,0), radius 2, position (5,-1): center is
                // (0,-1), the dot is -10, penetration is 1, and the position moves to (5,-2).
                if (center.sqrMagnitude <= sqrR && Vector2.Dot(center, normal) < 0)
                {
                    
                    
                    Debug.DrawLine(p0, p1);
                
                    var cLen = center.magnitude;
                    var n = center / cLen;

                    var penetration = radius - cLen;

                    tempData.Add(new Data(){normal = n, penetration = penetration, closestPoint = projected});
                    error += n * penetration;
                    count++;
                }
            }

            // The pushes from all overlapping edges are averaged rather than summed, so a circle
            // touching two edges at a corner is not moved twice as far.
            if (count > 0) {
                error /= count;
            }
            
            resultPosition += error;
        }
        
       
        return resultPosition;
    }

    public bool Contains(Vector3 point)
    {
        // points[0] seeds the box, so at least one point is required. The z of the box is copied
        // into the point so that only x and y decide the result.
        var bounds = GetBound();
        point.z = bounds.center.z;
        return bounds.Contains(point);
    }
    
    public Bounds GetBound()
    {
        Bounds bounds = new Bounds(points[0].position, Vector3.zero);
        for (var i = 1; i < points.Count; i++)
        {
            bounds.Encapsulate(points[i].position);
        }

        return bounds;
    }
    
    protected void OnDrawGizmosSelected() {

        var o = 12;
        
        Vector2? p1 = null;
        
        // Each edge is paired with the edge before it. When perp > 0, a radius-12 circle is drawn
        // around the original vertex (p0 + n*o undoes the offset). Otherwise the two offset lines
        // are joined at their intersection.
        for (int i=1; i< GetLineCount(); i++){
            GetEdge(i - 1, out var fp0, out var fp1, out var fn, o);
            GetEdge(i, out var p0, out var p1_, out var n, o);
            
            var perp = Vector2.Dot(fn, (p1_ - p0).normalized);
            
            
            Gizmos.color = Color.red;
            if (perp > 0){
                if (p1 != null) {
                    Gizmos.DrawLine(p1.Value, fp1);
                }
                Gizmos.DrawWireSphere(p0 + n * o, o);
                p1 = p0;
                
            }
            else{
                var intersection = GameMath.LineIntersectionPoint(fp0, fp1, p0, p1_);
                
                if (p1 != null && intersection != null) {
                    Gizmos.DrawLine(p1.Value, intersection.Value);
                }

                p1 = intersection;
                
            }
            

        }
     
        
        Gizmos.color = Color.yellow;
    }


    private void GetEdge(int i, out Vector2 p0, out Vector2 p1, out Vector2 normal, float offset){
        p0 = points[i].position+(Vector2)transform.position;
        var nextIdx = GetNext(i);
        p1 = points[nextIdx].position+(Vector2)transform.position;
        
        var seg = p1-p0;
        normal = new Vector2(-seg.y, seg.x).normalized; 

        p0 -= normal * offset;
        p1 -= normal * offset;
    }

}
