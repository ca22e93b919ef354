/*
 * Value snapshot of a player's motion and contact state: position, velocities, input direction,
 * and rope, wall, floor, ring and climb status. Rope and gum points are nullable, so they can be
 * absent, and the final region holds distances and a death flag.
 */
using UnityEngine;

public struct PlayerStateRecord
{
    public Vector2 position;
    public Vector2 velocity;
    public float angularVelocity;
    public Vector2 controllerDirection;
    public Vector2? RopePointPosition;
    public bool OnRope;
    public bool OnWall;
    public bool OnFloor;
    public Vector2 floorNormal;
    public float LookDirection;
    public bool Pushing;
    internal bool Climb;
    public Vector2? GumPointPosition;
    public bool OnRing;
    public Vector2 ClimbPoint;

    #region On level Finished

    public float DistanceToFloor;
    public float DistanceToWallForward;
    public float DistanceToWallBackward;
    public bool IsDead;

    #endregion
}
