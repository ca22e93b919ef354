/*
 * Kills any player whose rigidbody collides with this object or enters its trigger. A player who
 * stays inside the trigger is killed only while not immortal.
 */
using Assets.RaceForNuts.Objects;
using UnityEngine;

public class KillOnCollision : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        var player = collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.Kill();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player)
        {
            player.Kill();
        }
    }

    /// <summary>
    /// Runs on every stay, so a player who becomes mortal while still inside is then killed.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player && player.isImmortal == false)
        {
            player.Kill();
        }
    }
}
