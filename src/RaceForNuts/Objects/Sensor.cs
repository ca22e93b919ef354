/*
 * A trigger-based InteractiveSwitch that counts matching colliders inside it and feeds "count
 * above zero" into UpdateState. OnEnter and OnExit fire for each matching collider, before the
 * state update. The Player and Objects flags choose whether player bodies, other colliders, or
 * both are counted.
 */
using VSripting;
using UnityEngine;
using UnityEngine.Events;

namespace RaceForNuts.Objects
{
    public class Sensor : InteractiveSwitch
    {
        [ScriptEvent]
        public UnityEvent OnEnter;

        [ScriptEvent]
        public UnityEvent OnExit;

        public bool Player = true;
        public bool Objects = false;

        /// <summary>
        /// Number of matching colliders currently inside. With two inside, one leaving makes it 1,
        /// so the state input stays pressed.
        /// </summary>
        private int count = 0;

        protected virtual void Awake()
        {

        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (CheckCollider(collider))
            {
                OnEnter.Invoke();
                count++;
                UpdateState(count > 0);
            }
        }


        void OnTriggerExit2D(Collider2D collider)
        {
            if (CheckCollider(collider))
            {
                OnExit.Invoke();
                count--;
                UpdateState(count > 0);
            }
        }

        bool IsPlayer(Collider2D collider)
        {
            return collider.attachedRigidbody != null && collider.attachedRigidbody.GetComponent<PlayerScript>() != null;
        }

        /// <summary>
        /// Trigger colliders never count. A collider is a player if its attached Rigidbody2D
        /// carries PlayerScript; colliders without a rigidbody fall under Objects.
        /// </summary>
        bool CheckCollider(Collider2D collider)
        {
            if (collider.isTrigger)
                return false;
            return ((Player && IsPlayer(collider)) || (Objects && !IsPlayer(collider)));
        }
    }
}
