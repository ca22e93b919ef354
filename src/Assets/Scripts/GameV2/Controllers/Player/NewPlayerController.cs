/*
 * Maps a player state enum onto the animator. Update copies the public ST field into State every
 * frame, and the State setter calls OnStateChange only when the value changes, so editing ST
 * triggers one call per transition. OnCollisionStay2D draws debug lines to the contact points.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.GameV2.Controllers.Player
{
    public class NewPlayerController : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;
        public CurentState ST;

        private CurentState _state;

        private CurentState State
        {
            get { return _state; }
            set
            {
                // _state starts as Idle, the enum's default, so OnStateChange never runs while ST
                // stays Idle.
                if (_state == value) return;
                _state = value;
                OnStateChange(_state);
            }
        }

        public void OnStateChange(CurentState newState)
        {
            switch (newState)
            {
                case CurentState.Idle:
                    _animator.SetBool("idle", true);
                    break;
                case CurentState.Run:
                    break;
                case CurentState.Fly:
                    break;
                case CurentState.Push:
                    break;
                case CurentState.RollDown:
                    break;
                default:
                    // Values outside the five named states, such as (CurentState)7, throw.
                    throw new ArgumentOutOfRangeException("newState", newState, null);
            }
        }

        private void Update()
        {
            State = ST;
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            foreach (var contact in collision.contacts)
            {
                // Draws a red line from each contact point, at z 2, to this object's position and
                // keeps it for one second in the Scene view.
                Debug.DrawLine(new Vector3(contact.point.x, contact.point.y, 2), transform.position, Color.red,
                    1f);
            }
        }


        public enum CurentState
        {
            Idle,
            Run,
            Fly,
            Push,
            RollDown
        }
    }
}
