/*
 * Pulls a player toward this object: the rigidbody carrying PlayerScript that last entered the
 * trigger is stored, and on every physics step dragVelocity is added to its velocity along the
 * unit direction toward this object.
 */
using UnityEngine;

public class DragEnemy : MonoBehaviour {

    public float dragVelocity;

    public PlayerScript player;

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.attachedRigidbody == null)
            return;


        var player = collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player == null)
            return;

        this.player = player;

    }

    void FixedUpdate()
    {
        var player = this.player;
        if (player == null){
            return;
        }

        player.body.velocity += (Vector2)((transform.position - player.transform.position).normalized * dragVelocity);
    }

}
