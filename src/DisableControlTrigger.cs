using UnityEngine;

public class DisableControlTrigger : MonoBehaviour
{
    private int inside;

    private void OnTriggerEnter2D(Collider2D collider){
        // The player is found on the rigidbody, so any of its colliders counts.
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (!player) return;
        // Control is off only while inside; colliders are counted so it comes back when the last
        // one leaves.
        inside++;
        player.controller.disabled = true;
    }

    private void OnTriggerExit2D(Collider2D collider){
        var player = collider.attachedRigidbody == null ? null : collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (!player || --inside > 0) return;
        
        player.controller.disabled = false;

    }
}
