/*
 * Base class for enemies: SetState records the state and toggles every AudioSource on the object.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.GameV2.Objects.Enemy
{
    public class BaseEnemy : MonoBehaviour
    {
        protected EnemyState SelfState;

        public virtual void SetState(EnemyState state)
        {
            SelfState = state;
            var audio = GetComponents<AudioSource>();
            foreach (var a in audio)
            {
                // The Action state calls Play on each source; any other state stops them.
                if (SelfState == EnemyState.Action)
                    a.Play();
                else
                    a.Stop();
            }
        }
    }
}
