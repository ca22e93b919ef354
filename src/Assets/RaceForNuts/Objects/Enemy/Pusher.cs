/*
 * Launches solid bodies that enter its trigger. Each is snapped onto this object and given a
 * velocity along the local right axis times Power. A Push animator flag stays raised until
 * something exits, and a player's controller direction is turned to match. The editor gizmo
 * previews the launch arc.
 */
using UnityEngine;

namespace Assets.RaceForNuts.Objects.Enemy
{
    public class Pusher : MonoBehaviour
    {
        public float Power;


        public Animator animator;

        private void OnTriggerEnter2D(Collider2D collider)
        {

            // Trigger colliders are skipped so that only solid bodies are launched.
            if (collider.isTrigger) return;

            collider.attachedRigidbody.position = transform.position;
            collider.attachedRigidbody.velocity = transform.right * Power;

            animator.SetBool("Push", true);

            var player = collider.attachedRigidbody.GetComponent<PlayerScript>();
            if (player)
            {
                // Only the sign of the right axis's x is kept. For example, right = (0.7, 0.7)
                // gives the direction (1, 0).
                player.controller.Direction = new Vector2(Mathf.Sign(transform.right.x), 0f);
            }
        }

		private void OnTriggerExit2D()
		{
            animator.SetBool("Push", false);
		}

        void OnDrawGizmos()
        {
            var position = (Vector2)transform.position;
            var velocity = (Vector2)(transform.right * Power);

            // Traces 100 fixed-timestep steps, moving with the old velocity before gravity is
            // added.
            for(int i = 0; i < 100; i++)
            {
                var nextPosition = position + velocity * Time.fixedDeltaTime;

                Gizmos.DrawLine(position, nextPosition);

                position = nextPosition;
                velocity += Physics2D.gravity * Time.fixedDeltaTime;
            }

        }
    }
}
