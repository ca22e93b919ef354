/*
 * When a player's rigidbody collides with this object or enters its trigger, puts that player in
 * ignore mode with a reddish tint and a value of 2.
 */
using Assets.RaceForNuts.Objects;
using UnityEngine;

public class RedSpray : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        var player = collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.IgnoreMode(new Color(1f, 0.3f, 0.3f, 1f), 2f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.IgnoreMode(new Color(1f, 0.3f, 0.3f, 1f), 2f);
        }
    }
}
