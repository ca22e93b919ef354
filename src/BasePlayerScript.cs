/*
 * Abstract base for a player controller: subclasses supply movement and sensor state through the
 * abstract properties, and this class holds the event hooks. GetState copies those properties into
 * a PlayerStateRecord snapshot. SendUserIteracion raises UserInteractionOnce a single time and
 * then drops every subscriber.
 */
using System;
using UnityEngine;

public abstract class BasePlayerScript : MonoBehaviour {
    public Action Jumped;
    public Action WallJump;
    public Action OnFloorTouch;
    public Action OnWallTouch;
    public Action<BasePlayerScript> Died;
    public Action OnComplete;
    public abstract PlayerSettings GetPlayerSettings();
    public bool isImmortal;
    public abstract Vector2 Position { get; }
    public abstract Vector2 Velocity { get; }
    public abstract float AngularVelocity { get; }
    public abstract Vector2 ControllerDirection { get; }
    public abstract Vector2? RopePointPosition { get; }
    /// <summary>
    /// True exactly when GumPointPosition holds a value, so subclasses only maintain the point
    /// itself.
    /// </summary>
    public bool OnGum => GumPointPosition.HasValue;
    public abstract bool OnRope { get; set; }
    public abstract bool OnWall { get; }
    public abstract bool OnFloor { get; }
    public abstract Vector2 FloorNormal { get; protected set; }
    public abstract float LookDirection { get; set; }
    public abstract bool Pushing { get; }
    public abstract bool Climb { get; }
    public abstract Vector2 ClimbPoint { get; }
    public abstract bool OnRing { get; set; }
    public abstract Vector2? GumPointPosition { get; }
    public virtual bool IsDead { get; protected set; }
    public abstract float DistanceToFloor { get; }
    public abstract float DistanceToWallForward { get; }
    public abstract float DistanceToWallBackward { get; }
    /// <summary>
    /// Listeners hear only the next SendUserIteracion call; to be told again they must subscribe
    /// again.
    /// </summary>
    public event Action<BasePlayerScript> UserInteractionOnce;

    /// <summary>
    /// Reads each property once, at call time, so the record describes the player as it was then;
    /// OnGum is not stored because GumPointPosition implies it.
    /// </summary>
    public PlayerStateRecord GetState() {
        return new PlayerStateRecord {
            position = Position,
            velocity = Velocity,
            angularVelocity = AngularVelocity,
            controllerDirection = ControllerDirection,
            RopePointPosition = RopePointPosition,
            OnRope = OnRope,
            OnWall = OnWall,
            OnFloor = OnFloor,
            floorNormal = FloorNormal,
            LookDirection = LookDirection,
            Pushing = Pushing,
            Climb = Climb,
            GumPointPosition = GumPointPosition,
            OnRing = OnRing,
            ClimbPoint = ClimbPoint,
            DistanceToFloor = DistanceToFloor,
            DistanceToWallBackward = DistanceToWallBackward,
            DistanceToWallForward = DistanceToWallForward,
            IsDead = IsDead
        };
    }
    protected void SendUserIteracion()
    {
        // With no subscribers there is nothing to invoke.
        if (UserInteractionOnce == null) return;
        UserInteractionOnce.Invoke(this);
        // Clearing after the call makes the event one-shot, and it also wipes handlers added
        // during the Invoke.
        UserInteractionOnce = null;
    }
}
