/*
 * Cannon enemy driven by a fixed-step timer. Awake enters IDLE with _pause set, so the cannon
 * waits, and the space key sends Action. While the cannon is in Action, every _awaitTimer seconds
 * the timer resets and Action is set again, which clears the animator's idle flag and calls Play
 * on the audio again. Shot spawns a bullet and returns the animator to idle.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.GameV2.Objects.Enemy
{
    public class CannonGun : BaseEnemy
    {
        [SerializeField]
        private Rigidbody2D _bullet;
        [SerializeField]
        private Transform   _bulletPosition;
        [SerializeField]
        private float       _awaitTimer;
        private float       _timer;
        [SerializeField]
        private ParticleSystem _smoke;
        [SerializeField]
        private Animator           _animator;
        [SerializeField]
        private Vector2            _linearSpeed;
        private bool _pause;

        public override void SetState(EnemyState state)
        {
            base.SetState(state);
            switch (state)
            {
                case EnemyState.IDLE:
                    _animator.SetBool("idle", true);
                    break;
                case EnemyState.Action:
                    // On the first Action after Awake, _pause is still true, so idle stays set and
                    // only the pause flag is cleared.
                    if (!_pause)
                        _animator.SetBool("idle", false);
                    _pause = false;
                    break;
                case EnemyState.Pause:
                    break;
            }
        }

        private void Awake()
        {
            SetState(EnemyState.IDLE);
            // Set after SetState, so the IDLE timer in FixedUpdate stays frozen until Action
            // clears it.
            _pause = true;
        }


        public void Shot()
        {
            _smoke.Play();
            // The bullet is spawned as a child of _bulletPosition and given the fixed _linearSpeed
            // velocity.
            var bullet = Instantiate(_bullet, _bulletPosition);
            var rigidbody2D = bullet.GetComponent<Rigidbody2D>();
            rigidbody2D.velocity = _linearSpeed;
            _animator.SetBool("idle", true);
        }

        private void SetTimer()
        {
            _timer = 0;
            // Restarting from zero in IDLE means that, once unpaused, Action follows after
            // _awaitTimer seconds.
            SetState(EnemyState.IDLE);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SetState(EnemyState.Action);
            }
        }

        private void FixedUpdate()
        {
            switch (SelfState)
            {
                case EnemyState.IDLE:
                    if (_pause) return;
                    _timer += Time.fixedDeltaTime;
                    if (_timer >= _awaitTimer)
                    {
                        SetState(EnemyState.Action);
                    }
                    break;
                case EnemyState.Action:
                    // For example, an _awaitTimer of 2 with a 0.02 fixed step enters Action again
                    // every 100 steps.
                    _timer += Time.fixedDeltaTime;
                    if (_timer >= _awaitTimer)
                    {
                        _timer = 0;
                        SetState(EnemyState.Action);
                    }
                    break;
                case EnemyState.Pause:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Editor validation: reuses a child named bulletPosition or creates one, then parents it
        /// while keeping its local transform values.
        /// </summary>
        private void OnValidate()
        {
            if (_bulletPosition == null)
            {
                var position = transform.Find("bulletPosition") == null
                    ? new GameObject("bulletPosition")
                    : transform.Find("bulletPosition").gameObject;
                position.transform.SetParent(transform, false);
                _bulletPosition = position.transform;
            }
        }
    }
}
