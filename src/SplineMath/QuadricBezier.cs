using UnityEngine;

namespace SplineMath{
    public static class QuadricBezier{
        /// <summary>
        /// Get closest point on path to given point
        /// </summary>
        public static Vector2 ClosestPoint(Vector2 start, Vector2 end, Vector2 point){
            var dir = end- start;
            // Projects point onto segment start→end and clamps the fraction to 0..1, so points
            // beyond either end snap to that end. A zero-length segment divides by zero and yields
            // NaN.
            var result = start + dir*Mathf.Clamp01(Vector2.Dot(dir, (point-start))/dir.sqrMagnitude);
            return result;
        }

        /// <summary>
        /// Same projection as ClosestPoint but returns the clamped fraction along the segment, e.g.
        /// start (0,0), end (10,0), point (4,3) gives 0.4.
        /// </summary>
        public static float ProjectedValue(Vector2 start, Vector2 end, Vector2 point){
            var dir = end- start;
            var result = Mathf.Clamp01(Vector2.Dot(dir, (point-start))/dir.sqrMagnitude);
            return result;
        }
        
        /// <summary>
        /// Returns the Bernstein Polynomial on one axis (x, y or z), from parameters p0, p1, p2, and p3
        /// </summary>
        public static float Value(float p0, float p1, float p2, float p3, float t){
            // Limits
            t = Mathf.Clamp01(t);

            // Cubic Bernstein form: at t=0 the result is p0, at t=1 it is p3; p1 and p2 only pull
            // the curve and are not passed through.
            var polynomial = (1f-t)*(1f-t)*(1f-t)*p0 + 3*(1f-t)*(1f-t)*t*p1 + 3*(1f-t)*t*t*p2 + t*t*t*p3;
            return polynomial;
        }
        
        /// <summary>
        /// Find closest point by sampling over the curve
        /// </summary>
        public static Vector2 ClosestPoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 v, int steps){
            var resultDist = float.MaxValue;
            var result = Vector2.zero;
            // i is a float so that i / steps is float division; an int counter would make every t
            // zero.
            for (var i = 0f; i < steps; i++){
                var t = i / steps;
                var t2 = (i+1) / steps;
                var p0_ = Value(p0, p1, p2, p3, t);
                var p1_ = Value(p0, p1, p2, p3, t2);
                var cp = ClosestPoint(p0_, p1_, v);
                var dist = Vector2.SqrMagnitude(cp-v);
                if (dist < resultDist){
                    resultDist = dist;
                    result = cp;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Returns the first derivative Polynomial on one axis (x, y or z), from parameters p0, p1, p2, and p3
        /// </summary>
        public static float GetFirstDerivative(float p0, float p1, float p2, float p3, float t) {
	        // Derivative of the cubic above; at t=0 it is 3*(p1-p0), the tangent leaving p0.
	        t = Mathf.Clamp01(t); // Clamping between 0 and 1

	        float c = 1-t ;
	        return 3f*c*c*(p1-p0) + 6*c*t*(p2-p1) + 3*t*t*(p3-p2);
        }
        
        
        public static Vector2 Value(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t){
            t=Mathf.Clamp01(t);
            float oneMinusT = 1f - t;
            Vector2 vector2 = oneMinusT * oneMinusT * oneMinusT * p0 + 3f * oneMinusT * oneMinusT * t * p1 + 3f * oneMinusT * t * t * p2 + t * t * t * p3;
            return vector2;
        }
        
        /// <summary>
        /// Returns the first derivative Polynomial on one axis (x, y or z), from parameters p0, p1, p2, and p3
        /// </summary>
        public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
	        t = Mathf.Clamp01(t); // Clamping between 0 and 1
	        var c = 1 -t ;
	        return 3f*c*c*(p1-p0) + 6*c*t*(p2-p1) + 3*t*t*(p3-p2);
        }
    }
}
