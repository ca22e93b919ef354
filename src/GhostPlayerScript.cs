/*
 * Replays a recorded player. Every state query returns the matching field of the current
 * PlayerStateRecord, and setters discard their input. Each frame the object is moved to the
 * recorded position. Whatever record is assigned to current from outside is what the ghost
 * reports.
 */
using UnityEngine;

public class GhostPlayerScript : BasePlayerScript
{
    /// <summary>
    /// Nothing here advances this record; it is read as assigned.
    /// </summary>
    public PlayerStateRecord current;

    public PlayerSettings settings;

    public override float AngularVelocity
    {
        get
        {
            return current.angularVelocity;
        }
    }

    public override PlayerSettings GetPlayerSettings()
    {
        return settings;
    }

    public override Vector2 ControllerDirection
    {
        get
        {
            return current.controllerDirection;
        }
    }

    public override Vector2 FloorNormal
    {
        get
        {
            return current.floorNormal;
        }

        // Empty setters let the ghost satisfy the base contract while ignoring writes, so only the
        // record decides the state.
        protected set
        {
        }
    }

    public override float LookDirection
    {
        get
        {
            return current.LookDirection;
        }

        set
        {
        }
    }

    public override bool OnFloor
    {
        get
        {
            return current.OnFloor;
        }
    }

    public override bool OnRope
    {
        get
        {
            return current.OnRope;
        }

        set
        {
        }
    }

    public override bool OnWall
    {
        get
        {
            return current.OnWall;
        }
    }

    public override Vector2 Position
    {
        get
        {
            return current.position;
        }
    }

    public override bool Pushing
    {
        get
        {
            return current.Pushing;
        }
    }

    public override Vector2? RopePointPosition
    {
        get
        {
            return current.RopePointPosition;
        }
    }

    public override Vector2 Velocity
    {
        get
        {
            return current.velocity;
        }
    }

    public override bool Climb
    {
        get
        {
            return current.Climb;
        }
    }

    public override Vector2? GumPointPosition
    {
        get
        {
            return current.GumPointPosition;
        }
    }

    public override bool OnRing
    {
        get
        {
            return current.OnRing;
        }

        set
        {
        }
    }

    public override Vector2 ClimbPoint
    {
        get
        {
            return current.ClimbPoint;
        }
    }

    public override float DistanceToFloor
    {
        get
        {
            return current.DistanceToFloor;
        }
    }

    public override float DistanceToWallForward
    {
        get
        {
            return current.DistanceToWallForward;
        }
    }

    public override float DistanceToWallBackward
    {
        get
        {
            return current.DistanceToWallBackward;
        }
    }

    /// <summary>
    /// Only position is applied to the transform; rotation and the other recorded values are
    /// exposed through the properties alone.
    /// </summary>
    void Update()
    {
        transform.position = current.position;
    }
}
