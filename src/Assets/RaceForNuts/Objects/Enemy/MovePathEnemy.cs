/*
 * Moves an enemy's MoveObject back and forth along a straight line in its parent's local space,
 * from the origin to Distance units up or right, and pauses at each end. OnEnable sets the start
 * phase, the far end and the starting position. FixedUpdate then advances only while the base
 * state is Action, cycling Forward or Backward into Pause and out again. Step size follows _curve,
 * sampled by how close the object is to the nearer end, and the first child's x scale is mirrored
 * to face the heading.
 */
using System;
using System.Linq;
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.RaceForNuts.Objects.Enemy
{
    public class MovePathEnemy : BaseEnemy
    {
        public GameObject MoveObject;

        private GameObject Enemy;

        public Animator Animator;

        public float Distance;

        public float Speed;

        public MovePhase StartPhase;

        public float Pause;

        public Direction MoveDirection;

        /// <summary>
        /// Fixed local origin of the path, so both ends are measured in MoveObject's parent space,
        /// not in world space.
        /// </summary>
        public readonly Vector3 _startPosition = Vector3.zero;

        /// <summary>
        /// Far end of the path, rebuilt in OnEnable from MoveDirection and Distance; for example,
        /// Horizontal with Distance 4 gives (4, 0, 0).
        /// </summary>
        private Vector3 _finalPosition;

        [SerializeField]
        private AnimationCurve _curve;

        private MovePhase _phase;

        private float _time;

        private float _pause;

        private float _speed;

        public bool UseProgress;

        [Range(0, 1)]

        public float Progress;

        public UnityEvent OnFinalDestination;

        public UnityEvent OnStartDestination;

        /// <summary>
        /// Changes to Distance or MoveDirection take effect only here, on the next enable.
        /// </summary>
        private void OnEnable()
        {
            var newScale = MoveObject.transform.GetChild(0).localScale;
            _time = 0;
            _phase = StartPhase;

            switch (MoveDirection)
            {
                case Direction.Vertical:
                    _finalPosition = Vector3.up * Distance;
                    break;
                case Direction.Horizontal:
                    _finalPosition = Vector3.right * Distance;
                    break;
            }

            switch (_phase)
            {
                case MovePhase.Forward:
                    // With UseProgress the object starts partway along the path: Progress 0.5 on a
                    // 4-unit path puts it at 2. A negative x scale faces it forward.
                    MoveObject.transform.localPosition = UseProgress ? Vector3.Lerp(_startPosition, _finalPosition, Progress) : _startPosition;
                    newScale.x = Mathf.Abs(newScale.x) * -1;
                    MoveObject.transform.GetChild(0).localScale = newScale;
                    break;
                case MovePhase.Backward:
                    MoveObject.transform.localPosition = UseProgress ? Vector3.Lerp(_startPosition, _finalPosition, Progress) : _finalPosition;
                    newScale.x = Mathf.Abs(newScale.x);
                    MoveObject.transform.GetChild(0).localScale = newScale;
                    break;
                // Pause leaves the position as it is, so FixedUpdate picks the next direction from
                // wherever the object stands.
                case MovePhase.Pause:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _pause = Pause;
        }

        public override void SetState(EnemyState state)
        {
            base.SetState(state);

            switch (state)
            {
                case EnemyState.IDLE:
                    Animator.SetBool("isIdle", true);
                    break;
                case EnemyState.Action:
                    Animator.SetBool("isIdle", false);
                    break;
                case EnemyState.Pause:
                    break;
            }
        }

        private void FixedUpdate()
        {
            // Pause and IDLE freeze everything, including the pause countdown.
            if (SelfState == EnemyState.Pause)
                return;

            if (SelfState == EnemyState.IDLE)
                return;

            if (!(SelfState == EnemyState.Action))
                return;

            switch (_phase)
            {
                case MovePhase.Forward:
                    // Distance to the nearer end, capped at 3, so the curve is read on 0 to 2.
                    // Example: 0.6 from the origin and 3.4 from the far end gives _time 0.6 and
                    // curve input 0.4. The step is then curve value / 20 * Speed units per physics
                    // tick.
                    _time = Mathf.Min(3, Vector3.Distance(MoveObject.transform.localPosition, _startPosition), Vector3.Distance(MoveObject.transform.localPosition, _finalPosition));
                    _speed = _curve.Evaluate(_time / 1.5f);
                    MoveObject.transform.localPosition = Vector3.MoveTowards(MoveObject.transform.localPosition, _finalPosition, _speed / 20 * Speed);

                    // MoveTowards lands exactly on the target once the step covers the remaining
                    // distance, so an exact zero test detects arrival.
                    if (Vector2.Distance(MoveObject.transform.localPosition, _finalPosition) == 0)
                    {
                        _phase = MovePhase.Pause;
                    }
                    break;
                case MovePhase.Backward:
                    _time = Mathf.Min(3, Vector3.Distance(MoveObject.transform.localPosition, _startPosition), Vector3.Distance(MoveObject.transform.localPosition, _finalPosition));
                    _speed = _curve.Evaluate(_time / 1.5f);
                    MoveObject.transform.localPosition = Vector3.MoveTowards(MoveObject.transform.localPosition, _startPosition, _speed / 20 * Speed);

                    if (Vector2.Distance(MoveObject.transform.localPosition, _startPosition) == 0)
                    {
                        _phase = MovePhase.Pause;
                    }
                    break;
                case MovePhase.Pause:
                    // Inside FixedUpdate, Time.deltaTime is the fixed step.
                    if (_pause > 0)
                    {
                        _pause -= Time.deltaTime;
                        return;
                    }

                    // At the far end it turns back, faces the other way and fires
                    // OnFinalDestination. OnStartDestination fires only when the object stands
                    // exactly at the origin.
                    if (MoveObject.transform.localPosition == _finalPosition)
                    {
                        var newScale = MoveObject.transform.GetChild(0).localScale;
                        newScale.x = Mathf.Abs(newScale.x);
                        MoveObject.transform.GetChild(0).localScale = newScale;
                        _phase = MovePhase.Backward;
                        OnFinalDestination.Invoke();
                    }
                    // Away from both ends (enabled partway in Pause) it heads forward too.
                    else
                    {
                        _phase = MovePhase.Forward;
                        if (MoveObject.transform.localPosition == _startPosition)
                            OnStartDestination.Invoke();
                        var newScale = MoveObject.transform.GetChild(0).localScale;
                        newScale.x = Mathf.Abs(newScale.x) * -1;
                        MoveObject.transform.GetChild(0).localScale = newScale;
                    }
                    _pause = Pause;
                    break;
            }
        }
    }
}
