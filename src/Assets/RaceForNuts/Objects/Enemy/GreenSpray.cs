/*
 * Slows the player on contact: a solid collision and a trigger entry both look for PlayerScript on
 * the collider's attached Rigidbody and, if there is one, call SlowMode with a light green colour
 * and 3.
 */
using UnityEngine;

namespace Assets.RaceForNuts.Objects.Enemy {
    public class GreenSpray : MonoBehaviour {
        private void OnCollisionEnter2D(Collision2D collision) {
            var player =
                collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
            if (player)
                player.SlowMode(new Color(0.3f, 1f, 0.3f, 1), 3);
        }

        private void OnTriggerEnter2D(Collider2D collider) {
            var player =
                collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
            if (player)
                player.SlowMode(new Color(0.3f, 1f, 0.3f, 1), 3);
        }
    }
}
