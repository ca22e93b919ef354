/*
 * Scales a player's maximum speed by Multiplier while the player's body touches or overlaps this
 * object, through either collision or trigger contact, and resets it on exit. Players are found
 * through the collider's attached Rigidbody2D, so colliders without one are skipped.
 */
using UnityEngine;

public class PlayerSpeedChange : MonoBehaviour
{
    public float Multiplier = 1f;

	private void OnCollisionEnter2D(Collision2D collision)
	{
        var player = collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.UpdateMaxSpeed(Multiplier);
        }
	}

    private void OnCollisionExit2D(Collision2D collision)
    {
        var player = collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            // Exit passes a fixed 1 rather than any value the player had before entering.
            player.UpdateMaxSpeed(1f);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.UpdateMaxSpeed(1f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.UpdateMaxSpeed(Multiplier);
        }
    }
}
