/*
 * Spike trap in which IDLE resets the timer and shows idle, Action plays the trap animation, and
 * Pause freezes the animator by setting its speed to 0. Awake starts the trap idle and paused.
 * After the first Action, a later IDLE switches back to Action once _awaitInOff seconds of fixed
 * steps have passed.
 */
using System;
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;

namespace Assets.Scripts.GameV2
{
    public class Spikes : BaseEnemy
    {
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private float _awaitInOff;
        [SerializeField]
        private float _animationSpeed;
        private float _timer;
        private bool _pause;

        public override void SetState(EnemyState state)
        {
            base.SetState(state);
            switch (state)
            {
                case EnemyState.IDLE:
                    // The speed is restored here and in Action, which undoes an earlier Pause.
                    _animator.speed = _animationSpeed;
                    _timer = 0;
                    _animator.SetBool("idle", true);
                    break;
                case EnemyState.Action:
                    _pause = false;
                    _animator.SetBool("idle", false);
                    _animator.speed = _animationSpeed;
                    break;
                case EnemyState.Pause:
                    _animator.speed = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }

        private void Awake()
        {
            SetState(EnemyState.IDLE);
            _pause = true;
        }

        private void FixedUpdate()
        {
            switch (SelfState)
            {
                case EnemyState.IDLE:
                    // _pause is cleared only by Action, so the trap stays idle until something
                    // sends Action once.
                    if (_pause) return;
                    _timer += Time.fixedDeltaTime;
                    if (_timer >= _awaitInOff)
                    {
                        SetState(EnemyState.Action);
                    }
                    break;
                case EnemyState.Action:
                    // Action never returns to IDLE by itself.
                    break;
                case EnemyState.Pause:
                    break;
            }
        }
    }
}
