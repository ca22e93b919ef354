using UnityEngine;

public class DisableControlTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider){
        // The player is found on the rigidbody, so any of its colliders counts.
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (!player) return;
        // Control is off only while inside; leaving with a different collider of the same player
        // re-enables it early.
        player.controller.disabled = true;
    }

    private void OnTriggerExit2D(Collider2D collider){
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (!player) return;
        
        player.controller.disabled = false;

    }
}
