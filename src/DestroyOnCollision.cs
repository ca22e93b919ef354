/*
 * On the first qualifying contact, raises BeforeDestroy, clears its handlers, and destroys the
 * GameObject.
 */
using System;
using UnityEngine;


public class DestroyOnCollision : MonoBehaviour {

    protected event Action BeforeDestroy;
    
    protected virtual void OnCollisionEnter2D(Collision2D collision) {
        // Collision2D.otherCollider is this object's own collider, whereas the trigger handler
        // checks the incoming collider.
        if (collision.otherCollider.isTrigger)
            return;

        BeforeDestroy.SafeInvoke();
        BeforeDestroy.ClearAllHandlers();
        
        Destroy(gameObject);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider) {
        if (collider.isTrigger)
            return;
        BeforeDestroy.SafeInvoke();
        BeforeDestroy.ClearAllHandlers();
        		
        Destroy(gameObject);
    }
}
