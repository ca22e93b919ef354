/*
 * Lets the user drag a body along a Path. Each drag delta is taken on the plane through the body,
 * and only its part along the path direction changes the target progress, divided by the path's
 * total length. FixedUpdate moves an internal currentProgress toward that target with a damped,
 * clamped spring and places the body on the path there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RaceForNuts.Objects
{
    public class PathDrag : MonoBehaviour, IDragHandler
    {
        public Rigidbody2D body;
        public Path path;

        [Range(0f, 1f)]
        public float progress;
        private float currentProgress;

        public float MaxVelocity;
        public float MaxAcceleration;
        public float Stiffness;

        private float progressVel;
        private float progressAcc;

        private Vector3 mousePos;

        public void Move(Vector2 delta)
        {
            Vector2 position;
            float rotation;
            Vector2 direction;

            path.GetSmoothStateAt(progress, out position, out rotation, out direction);

            // Turning the spline's normal output by 90 degrees gives the direction along the path.
            // A drag of 2 units along it on a path of length 10 adds 0.2 progress.
            var normal = new Vector2(-direction.y, direction.x);
            var coeff = Vector2.Dot(delta, normal);

            var progressDelta = coeff / path.GetTotalLength();

            progress = Mathf.Clamp01(progress + progressDelta);
        }

        public void FixedUpdate()
        {
            // When time is slowed below 0.3 or the body touches nothing, the body follows the
            // target directly: the spring state is reset and the transform is set at once.
            if (Time.timeScale < 0.3f || !body.IsTouchingLayers())
            {
                currentProgress = progress;
                progressVel = 0f;
                path.SetStateToBody(currentProgress, body, false);
            }

            // Velocity loses 10% each fixed step as damping before the spring adds to it.
            progressVel *= 0.9f;

            var progressDelta = progress -  currentProgress;
            // Example: Stiffness 100, a gap of 0.1 and fixedDeltaTime 0.02 give 0.2, before
            // clamping to MaxAcceleration.
            progressAcc = Mathf.Clamp(Stiffness * progressDelta * Time.fixedDeltaTime, -MaxAcceleration, MaxAcceleration);
            progressVel = Mathf.Clamp(progressVel + progressAcc * Time.fixedDeltaTime, -MaxVelocity, MaxVelocity);
            currentProgress += progressVel * Time.fixedDeltaTime;
            
            path.SetStateToBody(currentProgress, body);

            

            progressAcc = 0f;

        }

        private void OnValidate()
        {
            path.SetStateToBody(progress, body);
        }

        static Vector3 PlaneCast(Plane plane, Ray ray)
        {
            var hitDistance = 0f;
            plane.Raycast(ray, out hitDistance);
            return ray.GetPoint(hitDistance);
        }

        public void OnDrag(PointerEventData eventData)
        {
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
