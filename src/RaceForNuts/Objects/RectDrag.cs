/*
 * Drags a body within a rectangle. Pointer drags are projected onto the plane through the body,
 * added to targetPosition, and clamped to rect. Each fixed step moves a tracked position by its
 * velocity, sets the body there, and picks an acceleration per axis, limited by maxAcceleration,
 * that brings it to rest on the target. Bodies registered through collision contacts are shifted
 * by the same displacement, keeping their velocities, so they move along with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RaceForNuts.Objects
{
    public class RectDrag : MonoBehaviour, IDragHandler
    {
        public Rigidbody2D body;
        public Rect rect;
        public Vector2 targetPosition;
        public float maxAcceleration;

        public bool ApplyKinematicVelocity;
        public bool ShiftCollidingBodies = true;

        private Vector2 position;
        private Vector2 velocity;

        private List<Rigidbody2D> touchingBodies = new List<Rigidbody2D>();

        private void Awake()
        {
            // Clamps the target and places the body on it before the first physics step.
            OnValidate();
        }

        private void Reset()
        {
            // Rect.position is the minimum corner, so a reset puts the rectangle's corner, not its
            // centre, at this object.
            rect.position = transform.position;
        }

        public void Move(Vector2 delta)
        {
            targetPosition += delta;
            targetPosition.x = Mathf.Clamp(targetPosition.x, rect.xMin, rect.xMax);
            targetPosition.y = Mathf.Clamp(targetPosition.y, rect.yMin, rect.yMax);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawSphere(targetPosition, 1f);
            Gizmos.DrawSphere(position, 1f);

            Gizmos.DrawWireCube(rect.center, rect.size);
        }

        private void Update()
        {
        }

        public void FixedUpdate()
        {
            // With zero maxAcceleration, the body is set straight onto the target first, which
            // also resets the tracked position there.
            if (maxAcceleration == 0)
            {
                MoveBodyTo(targetPosition);
            }

            // Position advances with the previous step's velocity before the new acceleration is
            // chosen.
            position += velocity * Time.fixedDeltaTime;

            MoveBodyTo(position);

            var delta = targetPosition - position;
            var acceleration = GetAcceleartion(velocity, delta, maxAcceleration);

            velocity += acceleration * Time.fixedDeltaTime;


            if (ApplyKinematicVelocity)
            {
                body.velocity = velocity;
            }
        }

        float GetAcceleartion(float velocity, float delta, float maxAcceleration)
        {
            // At the target, returns the acceleration that cancels the velocity in exactly one
            // step.
            if (delta == 0f)
                return -velocity / Time.fixedDeltaTime;

            // While moving toward the target, v²/(2d) is the deceleration that stops exactly on
            // it. For example, v = 5 and d = 1 give -12.5, which maxAcceleration 10 clamps to full
            // braking.
            var accel = velocity * delta > 0 ? -(velocity * velocity) / (2 * delta) : 0;
            if (Mathf.Abs(accel) < maxAcceleration)
            {
                // Otherwise the method aims for sqrt(2·max·|d|), the fastest speed that full
                // braking can still stop within |d|. When already heading in, this is capped at
                // |d|/dt so a single step does not pass the target. Example: max 10, d = 5, v = 0
                // and dt 0.02 give a speed of 10, then 500, clamped to 10.
                var newVelocity = Mathf.Sqrt(2 * maxAcceleration * Mathf.Abs(delta));
                if (delta * velocity > 0 && newVelocity > Mathf.Abs(delta / Time.fixedDeltaTime))
                    newVelocity = Mathf.Abs(delta / Time.fixedDeltaTime);

                accel = (newVelocity * Mathf.Sign(delta) - velocity) / Time.fixedDeltaTime;
            }
            return Mathf.Clamp(accel, -maxAcceleration, maxAcceleration);
        }

        /// <summary>
        /// Each axis is solved and clamped separately, so a diagonal acceleration can reach
        /// maxAcceleration·√2.
        /// </summary>
        Vector2 GetAcceleartion(Vector2 velocity, Vector2 delta, float maxAcceleration)
        {
            return new Vector2(
                GetAcceleartion(velocity.x, delta.x, maxAcceleration),
                GetAcceleartion(velocity.y, delta.y, maxAcceleration)
                );
        }

        float GetMaxVelocity(float acceleration, float delta)
        {
            return Mathf.Sqrt(2 * acceleration * delta);
        }

        private void OnValidate()
        {
            // Also runs in the editor when fields change, keeping the target inside rect and
            // snapping the body to it.
            targetPosition.x = Mathf.Clamp(targetPosition.x, rect.xMin, rect.xMax);
            targetPosition.y = Mathf.Clamp(targetPosition.y, rect.yMin, rect.yMax);

            MoveBodyTo(targetPosition);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.collider.attachedRigidbody)
                touchingBodies.Add(collision.collider.attachedRigidbody);
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (collision.collider.attachedRigidbody)
                touchingBodies.Remove(collision.collider.attachedRigidbody);
        }

        private void MoveBodyTo(Vector2 position)
        {
            // The delta is taken from the body's current position, so touching bodies get the same
            // displacement the body receives.
            var delta = position - body.position;            
            // Writing the tracked position here keeps the integration in FixedUpdate continuing
            // from wherever the body was last put.
            this.position = position;
            body.position = position;

            if(ShiftCollidingBodies)
            {
                for (int i = 0; i < touchingBodies.Count; i++)
                {
                    var other = touchingBodies[i];
                    var velocity = other.velocity;
                    other.position += delta;
                    other.velocity = velocity;
                }
            }

            // Outside play mode, the transform is set too so the move shows in the editor.
            if (!Application.isPlaying)
            {
                Vector3 position3 = position;
                position3.z = body.transform.position.z;
                body.transform.position = position3;
            }
        }

        static Vector3 PlaneCast(Plane plane, Ray ray)
        {
            var hitDistance = 0f;
            plane.Raycast(ray, out hitDistance);
            return ray.GetPoint(hitDistance);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The drag delta is the world distance between the current and previous pointer
            // positions, measured on the plane through the body facing its forward axis.
            var cameraRay = Camera.main.ScreenPointToRay(eventData.position);
            var cameraPrevRay = Camera.main.ScreenPointToRay(eventData.position - eventData.delta);

            var plane = new Plane(body.transform.forward, body.transform.position);

            var point = PlaneCast(plane, cameraRay);
            var pointPrev = PlaneCast(plane, cameraPrevRay);

            Move(point - pointPrev);

            GestureDetector.disableUpdateOnce = true;
        }
    }
}
