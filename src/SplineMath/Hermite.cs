/*
 * Evaluates a cubic Hermite segment from v2 to v3. The tangents come from the neighbours v1 and v4
 * and are scaled by tension and shifted by bias. Point applies this per axis, and Smooth samples a
 * list of points in the same way as Catmulrom.Smooth.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SplineMath
{
    static class Hermite
    {
        public static float GetValue(float v1, float v2, float v3, float v4, float aPercentage, float aTension, float aBias)
        {
            float tSquared;
            float tCubed;

            tSquared = aPercentage * aPercentage;
            tCubed = tSquared * aPercentage;

            // With tension 0 and bias 0, each tangent is half the span between its neighbours, for
            // example (v3 - v1)/2 as in Catmull-Rom. Tension 1 makes both tangents zero. A
            // positive bias weights the earlier difference more.
            var vector1 = ((v2 - v1) * (1.0f + aBias) * (1.0f - aTension) / 2.0f) +
                          ((v3 - v2) * (1.0f - aBias) * (1.0f - aTension) / 2.0f);
            var vector2 = ((v3 - v2) * (1.0f + aBias) * (1.0f - aTension) / 2.0f) +
                          ((v4 - v3) * (1.0f - aBias) * (1.0f - aTension) / 2.0f);
            // Hermite basis: at t=0 only factor1 is 1, and at t=1 only factor4 is 1, so the curve
            // starts at v2 and ends at v3. For example, with v1..v4 = 0,0,1,1, tension 0, bias 0
            // and t = 0.5, the result is 0.5*0 + 0.125*0.5 - 0.125*0.5 + 0.5*1 = 0.5.
            var factor1 = 2.0f*tCubed - 3.0f*tSquared + 1.0f;
            var factor2 = tCubed - 2.0f*tSquared + aPercentage;
            var factor3 = tCubed - tSquared;
            var factor4 = -2.0f*tCubed + 3.0f*tSquared;
            return (factor1 * v2) + (factor2 * vector1) + (factor3 * vector2) + (factor4 * v3);
        }

        public static Vector2 Point(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, float aPercentage, float aTension, float aBias)
        {
            var x = GetValue(v1.x, v2.x, v3.x, v4.x, aPercentage, aTension, aBias);
            var y = GetValue(v1.y, v2.y, v3.y, v4.y, aPercentage, aTension, aBias);
            return new Vector2(x, y);
        }

        /// <summary>
        /// Appends numPoints samples per segment at t = i/numPoints, leaving out t=1. An open list
        /// needs at least four points to produce anything, and a loop wraps indices so that every
        /// point starts a segment.
        /// </summary>
        public static void Smooth(List<Vector2> points, List<Vector2> positions, float aTension, float aBias, int numPoints, bool loop){
            
            if (!loop){
                for (var k = 0; k < points.Count - 3; k++){
                    for (var i = 0; i < numPoints; i++){
                        positions.Add(Point(points[k], points[k + 1], points[k + 2], points[k + 3], 1.0f/numPoints*i, aTension, aBias));
                    }
                }
            }
            else{
                for (var k = 0; k < points.Count; k++){
                    for (var i = 0; i < numPoints; i++){
                        positions.Add(Point(points[k], points[(k+1) % points.Count], points[(k+2) % points.Count], points[(k+3) % points.Count], 1.0f/numPoints*i, aTension, aBias));
                        
                    }
                    
                    
                }
            }



        }

    }
}
