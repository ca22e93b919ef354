/*
 * Enemy that chases the player once they come within DistanceForPursue, steering its Rigidbody2D
 * toward them and killing them on contact. FixedUpdate looks up the player and body lazily and
 * starts the chase at full Speed. It then keeps bending the velocity toward the player, with a
 * speed cap, until the player is inactive or dead.
 */
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;

namespace Assets.RaceForNuts.Objects.Enemy
{
    public class Pursuer : BaseEnemy
    {
        public float DistanceForPursue;

        public float Speed;

        private Rigidbody2D _body;

        private PlayerScript _player;

        public Animator animator;

        private bool _pursue;

        /// <summary>
        /// Inactive or dead players are never in range, and the exact boundary distance counts as
        /// in range.
        /// </summary>
        public bool CheckPlayerDistance()
        {
            if (!_player.gameObject.activeSelf || _player.IsDead)
                return false;

            return Vector2.Distance(_player.gameObject.transform.position, transform.position) <= DistanceForPursue;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var player = collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
            if (player)
            {
                player.Kill();
            }
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
            if (player)
            {
                player.Kill();
            }
        }

        /// <summary>
        /// Unlike the enter handlers, the stay handler spares an immortal player.
        /// </summary>
        private void OnTriggerStay2D(Collider2D collider)
        {
            var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
            if (player && player.isImmortal == false)
            {
                player.Kill();
            }
        }

        private void FixedUpdate()
        {
            // Set before the state checks, so the flag drops as soon as the state leaves Action.
            animator.SetBool("HasTarget", _pursue && SelfState == EnemyState.Action);

            if (SelfState == EnemyState.Pause)
                return;

            if (SelfState == EnemyState.IDLE)
                return;

            if (_player == null)
                _player = FindObjectOfType<PlayerScript>();

            if (_body == null)
                _body = GetComponent<Rigidbody2D>();

            if (_pursue)
            {
                var targetVelocity = _player.transform.position - transform.position;
                // Lerp clamps its factor to 0..1, so with Speed 1 or more newVelocity is just the
                // offset to the player. Example: Speed 2, offset (3, 0) and a 0.02 s step add
                // (0.12, 0); the result is then capped at length 2.
                var newVelocity = Vector2.Lerp(_body.velocity, targetVelocity, 1f * Speed);
                _body.velocity += newVelocity * Speed * Time.fixedDeltaTime;
                if (_body.velocity.magnitude > Speed)
                {
                    _body.velocity = _body.velocity.normalized * Speed;
                }
                // Mirrors the sprite to face its horizontal motion.
                transform.GetChild(0).localScale = new Vector2(_body.velocity.x > 0 ? -1.5f : 1.5f, 1.5f);

                // Ending the chase leaves the current velocity unchanged.
                if (!_player.gameObject.activeSelf || _player.IsDead)
                    _pursue = false;
            }
            else
            {
                if (CheckPlayerDistance())
                {
                    _pursue = true;

                    var direction = _player.transform.position - transform.position;
                    direction.Normalize();
                    _body.velocity = direction * Speed;
                }
            }
        }
    }
}
