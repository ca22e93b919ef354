/*
 * An enemy block that, after its first non-trigger contact, waits until SelfState is
 * EnemyState.Action, then sets the animator's Destructed flag and destroys itself after time
 * seconds.
 */
using System.Collections;
using Assets.Scripts.GameV2.Objects.Enemy;
using RaceForNuts;
using UnityEngine;

public class DestructableBlockScript : BaseEnemy
{

    public Animator animator;
    public float time = 1;

    private bool destructed;

    protected virtual void OnCollisionEnter2D(Collision2D collision) {
        if (collision.otherCollider.isTrigger)
            return;
        
        YieldUtils.Run(Destruct());
    }

    private IEnumerator Destruct() {
        

        // destructed stops later contacts from starting a second wait.
        if (destructed)
            yield break;
        
        destructed = true;
        
        while (SelfState != EnemyState.Action) {
            yield return null;
        }

        // !this is true if the object was destroyed while the coroutine was waiting.
        if (!this)
            yield break;

        animator.SetBool("Destructed", true);
        Destroy(gameObject, time);

    }

    protected virtual void OnTriggerEnter2D(Collider2D collider){
        if (collider.isTrigger)
            return;
        
        YieldUtils.Run(Destruct());
        
        
    }
}
