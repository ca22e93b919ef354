/*
 * Teleports a player that touches or enters this portal to the position of the paired
 * targetPortal. If no pair is assigned, Start picks the first other Portal in the scene. The
 * receiving portal sets skipEnterOnce, so the contact caused by arriving there does not send the
 * player straight back.
 */
using System.Linq;
using UnityEngine;

public class Portal : MonoBehaviour
{
    public Portal targetPortal;

    private bool skipEnterOnce;

	private void Start()
	{
		if(targetPortal == null)
        {
            // With only one portal in the scene, targetPortal stays null. With several unpaired
            // portals, the pick follows the order FindObjectsOfType returns.
            targetPortal = FindObjectsOfType<Portal>()
                .FirstOrDefault(p => p != this);
        }
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
        var player = collision.collider.attachedRigidbody == null ? null : collision.collider.attachedRigidbody.GetComponent<PlayerScript>();
        
        if (player)
            OnPlayerIn(player);
    }

	private void OnTriggerEnter2D(Collider2D collider)
	{
		var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
		if (player)
            OnPlayerIn(player);
    }
    
    private void MoveIn(PlayerScript player)
    {
        skipEnterOnce = true;
        player.transform.position = transform.position;
        
    }

    private void OnPlayerIn(PlayerScript player)
    {
        if (skipEnterOnce)
        {
            skipEnterOnce = false;
            return;
        }
        // A lone portal with no pair has nowhere to send the player.
        if (targetPortal == null)
            return;
        targetPortal.MoveIn(player);
    }
}
