/*
 * Evaluates uniform Catmull-Rom cubics, either per axis for Vector2 or for a single float. Each
 * segment runs from p1 at t=0 to p2 at t=1, and p0 and p3 shape the tangents. Normal estimates a
 * perpendicular by a finite difference, and Smooth samples a list of points into positions.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace SplineMath
{
    internal static class Catmulrom
    {

        public static Vector2 Point(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t ){
            
            Vector2 point;
            point = new Vector2();
            
            float qt = t*t;
            float cb = qt*t;
            
            // The 0.5-weighted form reduces to p1 at t=0. At t=1 the p0, p1 and p3 terms cancel,
            // leaving p2.
            point.x =  .5f * ((2f * p1.x) + (p2.x - p0.x) * t + (2f * p0.x - 5f * p1.x + 4 * p2.x - p3.x) * qt + (p3.x - 3f * p2.x + 3f * p1.x - p0.x) * cb );
            point.y =  .5f * ((2f * p1.y) + (p2.y - p0.y) * t + (2f * p0.y - 5f * p1.y + 4 * p2.y - p3.y) * qt + (p3.y - 3f * p2.y + 3f * p1.y - p0.y) * cb );
            return point;
        }
    
        
        
        public static float Value(float p0, float p1, float p2, float p3, float t){
            float qt = t*t;
            float cb = qt*t;
            return .5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4 * p2 - p3) * qt + (p3 - 3f * p2 + 3f * p1 - p0) * cb );
        }


        public static Vector2 Normal(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t, float epsilon = 0.001f){
            var point1 = Point(p0, p1, p2, p3, t);
            var point2 = Point(p0, p1, p2, p3, t + epsilon);
            // point1 - point2 points against the direction of travel, so rotating it gives the
            // right-hand side. A curve heading along +x yields (0, -1).
            var normal = point1 - point2;
            normal.Normalize();
            return new Vector2(-normal.y, normal.x);
            
        }

        public static void Smooth(List<Vector2> points, List<Vector2> positions, int numPoints, bool loop){
            // Appends to positions without clearing it. Samples use t = i/numPoints, so each
            // segment's end point is left out. In an open list, segment k runs from points[k+1] to
            // points[k+2]. For example, 5 points with numPoints 4 give 2 segments and 8 samples,
            // and fewer than 4 points give none.
            if (!loop){
                for (var k = 0; k < points.Count - 3; k++){
                    for (var i = 0; i < numPoints; i++){
                        positions.Add(Point(points[k], points[k + 1], points[k + 2], points[k + 3], 1.0f/numPoints*i));
                    }
                }
            }
            else{
                // In a loop, indices wrap, so every point starts a segment and points.Count *
                // numPoints samples are added.
                for (var k = 0; k < points.Count; k++){
                    for (var i = 0; i < numPoints; i++){
                        positions.Add(Point(points[k], points[(k+1) % points.Count], points[(k+2) % points.Count], points[(k+3) % points.Count], 1.0f/numPoints*i));
                        
                    }
                    
                    
                }
            }
            
        }
    }
}
