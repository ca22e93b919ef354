using UnityEngine;

/// <summary>
/// A rope the player catches by touching it: the player swings from the rope's point at the
/// length it caught it, until a jump lets go with a jump or a press down just lets go.
/// </summary>
public class RopeScript : MonoBehaviour
{
    DistanceJoint2D joint;
    System.Action jump;
    System.Action detach;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.attachedRigidbody == null)
            return;

        PlayerScript player = collider.attachedRigidbody.GetComponent<PlayerScript>();

        if (player == null || player.currentRope)
            return;

        // The rope's point is this object's position, carried by the rope's body when it has one.
        var ropeBody = GetComponentInParent<Rigidbody2D>();

        joint = player.gameObject.AddComponent<DistanceJoint2D>();
        joint.connectedBody = ropeBody;
        joint.autoConfigureDistance = false;
        joint.autoConfigureConnectedAnchor = false;
        joint.anchor = Vector2.zero;
        joint.connectedAnchor = ropeBody == null ? (Vector2)transform.position : (Vector2)ropeBody.transform.InverseTransformPoint(transform.position);
        joint.distance = Vector2.Distance(player.body.position, transform.position);

        jump = () =>
        {
            DetachPlayer(player);
            player.ApplyJumpVelocity(false);
        };
        detach = () => DetachPlayer(player);

        player.controller.JumpDown += jump;
        player.controller.DownDown += detach;

        player.currentRope = this;
        player.OnRope = true;
    }

    public void DetachPlayer(PlayerScript player)
    {
        joint.enabled = false;
        Destroy(joint);
        joint = null;

        player.controller.JumpDown -= jump;
        player.controller.DownDown -= detach;

        player.currentRope = null;
        player.OnRope = false;
    }
}
