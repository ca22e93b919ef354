/*
 * Lets a player hang from a ring. Entering the trigger records the player, gives the hinge joint
 * the body while leaving it disabled, and hooks the controller's JumpDown and DownDown to jump off
 * or let go. FixedUpdate pulls the body toward the ring with an impulse. A cleanup action per
 * player in dict unhooks both events and removes the entry. It runs on leaving, before a re-entry
 * hooks again, and for everyone in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RingScript : MonoBehaviour
{
    public HingeJoint2D joint;

    PlayerScript player;

    private Dictionary<PlayerScript, System.Action> dict = new Dictionary<PlayerScript, System.Action>();

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.attachedRigidbody == null)
            return;

        PlayerScript player = collider.attachedRigidbody.GetComponent<PlayerScript>();

        if (player == null)
        {
            return;
        }

        this.player = player;

        joint.autoConfigureConnectedAnchor = false;
        joint.connectedBody = collider.attachedRigidbody;
        joint.enabled = false;

        // Re-entering first runs the old cleanup so the handlers are not hooked twice.
        if (dict.ContainsKey(player))
            dict[player].Invoke();

        System.Action jump = () => OnJump(player);
        System.Action detach = () => DetachPlayer(player);

        if (player.controller is PlayerControllerFullAuto)
            YieldUtils.DelayedCall(jump, 0.1f, () => dict.ContainsKey(player));

        dict[player] = () => 
        {
            player.controller.JumpDown -= jump;
            player.controller.DownDown -= detach;
            dict.Remove(player);
        };

        player.controller.JumpDown += jump;
        player.controller.DownDown += detach;

        player.OnRing = true;
    }

    private void FixedUpdate()
    {
        if (player == null)
        {
            return;
        }

        var body = player.body;

        var target = (Vector2)transform.position;
        var delta = target - (Vector2)body.transform.position;

        var velocity = body.GetPointVelocity(body.transform.position);

        // The impulse is 3 times the offset minus a tenth of the velocity. For example, 1 unit
        // away at rest gives an impulse of 3 toward the ring.
        var d = delta * 3f;
        var v = -velocity * 0.1f;
        var diff = d + v;
        body.AddForce(diff, ForceMode2D.Impulse);
    }

    private void OnDestroy()
    {
        foreach (var cleanup in new List<System.Action>(dict.Values))
            cleanup();
        dict.Clear();
    }

    private void OnJump(PlayerScript player)
    {
        if (this.player == player)
            this.player = null;

        joint.enabled = false;
        joint.connectedBody = null;


        // Combines the upward jump speed with a sideways push in the direction the player faces.
        player.body.velocity =
            Vector2.up * player.settings.JumpVelocity
            + Vector2.right * player.LookDirection * player.settings.WallJumpVelocityX;

        player.controller.Direction = Vector2.right * player.LookDirection;

        dict[player]();
     
        player.OnRing = false;
    }

    private void DetachPlayer(PlayerScript player)
    {
        if (this.player == player)
            this.player = null;

        joint.enabled = false;
        joint.connectedBody = null;

        dict[player]();

        player.OnRing = false;
    }
}
