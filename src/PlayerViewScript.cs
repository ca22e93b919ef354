/*
 * Drives a player's visual: each frame Update snaps this object to the player's position and
 * resets its rotation. In play mode it then calls UpdateAnimatorParams, which picks a blend of
 * animator layers and a tilt for the current movement state, feeds animator parameters and starts
 * or stops brake particles. Awake subscribes to player events to spawn death and completion
 * effects and to play wall-landing dust. Facing is shown by flipping the x scale of flipObject,
 * and ExecuteInEditMode lets the position follow the player in the editor too.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class PlayerViewScript : MonoBehaviour
{
    public BasePlayerScript player;
    [SerializeField] public Animator animator;
    Vector2 prevPosition;

    public ParticleSystem brakeEffect;
    public ParticleSystem wallBrakeEffect;
    public ParticleSystem landEffect;
    public ParticleSystem wallLandEffect;
    public GameObject flipObject;
    public ParticleSystem trailEffect;
    public GameObject deathEffect, completeEffect;
    public GameObject squirrelObject;
    public GameObject bubble;

    private void Awake()
    {
        player.Jumped += Jumped;
        player.WallJump += WallJump;
        player.OnFloorTouch += Landed;
        player.OnWallTouch += OnWallTouch;
        player.Died += Died;
        player.OnComplete += OnCompleted;
        // Replaces any assigned value with the scene object named "Squirrel", or null if there is
        // none.
        squirrelObject = GameObject.Find("Squirrel");
    }

    private void OnCompleted()
    {
        // Parented to this object's parent rather than to this object, so the effect stays where
        // it spawned while the view keeps moving; it is destroyed after 10 seconds.
        var effect = Instantiate(completeEffect, transform.position, Quaternion.identity, transform.parent);
        Destroy(effect, 10f);
    }

    private void Died(BasePlayerScript obj)
    {
        var effect = Instantiate(deathEffect, transform.position, Quaternion.identity, transform.parent);
        Destroy(effect, 10f);
    }

    private void WallJump()
    {

    }

    private void Jumped()
    {
    }

    private void Landed()
    {

    }

    private void OnWallTouch()
    {
        wallLandEffect.Play();
    }

    bool flipped = false;
    Vector3 viewVelocity = Vector3.zero;
    string currentAnimation;

    /// <summary>
    /// Moves layerId toward weight 1 and every other layer toward 0 at 8 × transitionSpeed per
    /// second, so a full swap takes 0.125 s at speed 1 and 0.25 s at speed 0.5. It returns early
    /// while the player is inactive or dead, leaving the death layer's weight of 1 untouched.
    /// </summary>
    void SetLayer(int layerId, float transitionSpeed = 1f)
    {
        if (!player.gameObject.activeSelf || player.IsDead) return;
        for (int i = 0; i < animator.layerCount; i++)
        {
            animator.SetLayerWeight(i, Mathf.MoveTowards(animator.GetLayerWeight(i), i == layerId ? 1 : 0, Time.deltaTime * 8f * transitionSpeed));
        }
    }

    /// <summary>
    /// Moves each layer toward its entry in weights; layers past the array's end fade toward 0 at
    /// 0.3 of the normal rate, so with five weights, layers 5 and up fade slowly.
    /// </summary>
    void SetLayer(float[] weights, float transitionSpeed = 1f)
    {
        for (int i = 0; i < animator.layerCount; i++)
        {
            animator.SetLayerWeight(i, Mathf.MoveTowards(animator.GetLayerWeight(i), i < weights.Length ? weights[i] : 0, transitionSpeed*Time.deltaTime * 8f * (i >= weights.Length ? 0.3f : 1f)));
        }
    }

    private void UpdateAnimatorParams(Vector3 currentEuler)
    {
        animator.SetFloat("ControlDirectionX", player.ControllerDirection.x);
        animator.SetBool("Dead", player.IsDead);
        // Layer 6 is set to full weight whenever the player is inactive or dead, and to 0
        // otherwise.
        animator.SetLayerWeight(6, player.gameObject.activeSelf && !player.IsDead ? 0 : 1);
        animator.SetFloat("AbsControlDirectionX", Mathf.Abs(player.ControllerDirection.x));
        animator.SetBool("Pushing", player.Pushing);

        if (player.Pushing)
        {
            SetLayer(3, 0.5f);
        }
        else if (player.OnFloor)
        {
            // The floor normal's angle plus 270° gives the tilt, so a flat floor with normal (0,1)
            // gives 90 + 270 = 360, which is upright.
            float angle = Mathf.Atan2(player.FloorNormal.y, player.FloorNormal.x) * Mathf.Rad2Deg + 90 + 180;
            Vector3 eulers = transform.eulerAngles;
            // The allowed tilt either side of upright grows from 0° at angular speed 150 to 60° at
            // the configured maximum, so slow rolling stays upright and fast spinning follows the
            // slope.
            float max = Mathf.Clamp01(Mathf.InverseLerp(150f, player.GetPlayerSettings().OnFloor.angular.Max, Mathf.Abs(player.AngularVelocity)))*(60);
            // The turn starts from the angle captured before Update reset the rotation, limited to
            // 360° per second.
            eulers.z = Mathf.MoveTowardsAngle(currentEuler.z, Mathf.Clamp(angle, 360 - max, 360 + max), Time.deltaTime * 360f);
            transform.eulerAngles = eulers;
            SetLayer(0);
        }
        else if (player.OnWall || player.Climb)
        {
            SetLayer(2);
        }
        else if (player.OnRing)
        {
            SetLayer(4);
            var eulers = currentEuler;
            eulers.z = Mathf.MoveTowardsAngle(currentEuler.z, 0, Time.deltaTime * 360);
            transform.eulerAngles = eulers;
        }
        else if (player.OnGum)
        {
            SetLayer(4);
            // Within one unit of the gum point, the direction is replaced by straight up, which
            // gives an upright 360° instead of an unstable angle.
            var point = player.GumPointPosition.Value - player.Position;
            if (point.magnitude < 1f) point = Vector2.up;
            float angle = Mathf.Atan2(point.y, point.x) * Mathf.Rad2Deg + 90 + 180;
            Vector3 eulers = transform.eulerAngles;
            eulers.z = Mathf.MoveTowardsAngle(currentEuler.z, angle, Time.deltaTime * 360f);
            transform.eulerAngles = eulers;
        }
        else if (player.OnRope)
        {
            SetLayer(4);
            // Points from the rope anchor to the view; hanging straight below, (0,-1) gives -90 +
            // 90 = 0, which is upright.
            var w = (Vector2)transform.position - player.RopePointPosition.Value;
            var p = w;
            float angle = Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg + 90;
            Vector3 eulers = currentEuler;
            eulers.z = Mathf.MoveTowardsAngle(eulers.z, angle, Time.deltaTime * 360f);
            transform.eulerAngles = eulers;
        }
        else
        {
            var vx = player.Velocity.x * player.LookDirection;
            // Blends in the floor layer as landing nears: the time to impact is (DistanceToFloor −
            // 0.5) / fall speed, mapped from 0 at 0.1 s to 1 at contact and then halved. For
            // example, falling at 10 with distance 1 gives 0.05 s, then 0.5 × 0.5 = 0.25. It is 0
            // while rising.
            var normY = player.Velocity.y > 0 ? 0 : Mathf.InverseLerp(0.1f, 0f, (player.DistanceToFloor - 0.5f) / -player.Velocity.y) * 0.5f;
            // The same time-to-contact idea for the wall ahead, with a 0.2 margin, held at 0 when
            // wall jumping is enabled and the player moves against its look direction.
            var normX = player.GetPlayerSettings().WallJump && vx < 0 ? 0f : Mathf.InverseLerp(0.1f, 0, (player.DistanceToWallForward-0.2f) / Mathf.Abs(player.Velocity.x));
            
            var airWeight = (1 - (normY + normX));
            // Order is floor, air, wall, then two zero layers; the air weight takes what the floor
            // and wall weights leave.
            SetLayer(new float[] { normY, airWeight, normX, 0f, 0f });
        }

        animator.SetBool("OnFloor", player.OnFloor);
        animator.SetBool("OnWall", player.OnWall);
        animator.SetFloat("VelocityX_MUL_LookDir", player.Velocity.x * player.LookDirection, 0.1f, Time.deltaTime);
        animator.SetFloat("AngVelocity_MUL_LookDir", -player.AngularVelocity * player.LookDirection, 0.1f, Time.deltaTime);
        animator.SetFloat("PushingValue", Mathf.Max(player.Velocity.x * player.LookDirection, Math.Abs(player.ControllerDirection.x)), 0.3f, Time.deltaTime);

        // Zero while the stick is pushed past 0.1 in the look direction; otherwise it ramps from 0
        // at angular speed 10 to 1 at half the configured maximum.
        float braking = Mathf.Abs(player.ControllerDirection.x) > 0.1f && player.ControllerDirection.x * player.LookDirection > 0 ? 0f:
                  Mathf.InverseLerp(10, player.GetPlayerSettings().OnFloor.angular.Max / 2, Mathf.Abs(player.AngularVelocity));
        animator.SetFloat("Braking", braking, 0.1f, Time.deltaTime);

        if (brakeEffect)
        {
            // Play is called every frame while the condition holds, and the effect stops only once
            // the condition ends.
            if (braking > 0.3f && player.OnFloor)
            {
                brakeEffect.Play();
            }
            else if (brakeEffect.isPlaying)
            {
                brakeEffect.Stop(true);
            }
        }

        if (wallBrakeEffect)
        {
            // Wall-slide dust shows only while the player is on a wall and falling faster than 2.
            if (player.OnWall && player.Velocity.y < -2)
            {
                wallBrakeEffect.Play();
            }
            else if (wallBrakeEffect.isPlaying)
            {
                wallBrakeEffect.Stop(true);
            }
        }


        animator.SetFloat("VelocityX", player.Velocity.x);
        animator.SetFloat("VelocityY", player.Velocity.y);
        var nv = player.Velocity.normalized;
        animator.SetFloat("NormVelocityX", nv.x);
        animator.SetFloat("NormVelocityX_MUL_LookDir", nv.x * player.LookDirection);
        // Uses transform.right as rotated earlier this frame, so it measures velocity along the
        // view's current tilt.
        animator.SetFloat("OnRopeVelocityX", -Vector2.Dot(player.Velocity, transform.right * player.LookDirection), 0.1f, Time.deltaTime);

        animator.SetFloat("WallHold", player.Climb ? 1 : 0, 0.1f, Time.deltaTime);

        if (player.Climb)
        {
            // Height of the climb point above the player.
            animator.SetFloat("WallHold_Level", player.ClimbPoint.y - player.Position.y);
        }
    }

    private void Update()
    {
        bubble.SetActive(player.isImmortal);

        transform.position =((Component)player).transform.position;
        // Captured before the reset so branches that tilt can turn smoothly from the last angle;
        // states that set no tilt snap upright at once.
        Vector3 currentEuler = transform.eulerAngles;
        transform.rotation = Quaternion.identity;
        // In edit mode only the position and rotation are synced.
        if (!Application.isPlaying) return;
        Vector2 realVelocity = player.Velocity;
        var realAngVelocity = player.AngularVelocity;

        UpdateAnimatorParams(currentEuler);

        if (trailEffect.isPlaying)
        {
            trailEffect.Stop();
        }

        // Inside ±0.1 the previous facing is kept; a positive LookDirection gives an x scale of
        // −1.
        if (player.LookDirection > .1f)
            flipped = true;
        else if (player.LookDirection < -.1f)
            flipped = false;

        var scale = flipObject.transform.localScale;
        scale.x = flipped ? -1 : 1;
        flipObject.transform.localScale = scale;

        prevPosition = transform.position;
    }
}
