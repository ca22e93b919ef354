/*
 * Tells a player whose rigidbody enters this trigger that it has reached the hollow.
 */
using UnityEngine;

public class HollowScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.attachedRigidbody == null)
            return;

        var player = collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.OnReachedHollow();
        }
    }
}
