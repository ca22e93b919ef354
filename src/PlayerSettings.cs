/*
 * Serializable tuning values for player movement. Each StateParams holds linear and angular Acc
 * values plus an inertia figure for one situation: floor, air, pushing or wall. The remaining
 * fields cover jumps, fall speed limits, wall and climb behaviour, with defaults given for some of
 * them.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSettings
{
    public StateParams OnFloor;

    public StateParams InAir;
    public StateParams Pushing;
    public StateParams OnWall;
    /// <summary>
    /// Fields without an initializer start at 0 or false unless set in serialized data.
    /// </summary>
    public bool AllowClimb = true;

    public bool ForceForwardJump;
    public float JumpVelocity;
    public float JumpVelocitySecondary;
    public float FallClamp;
    public float FallClampAcc;
    public float WallFallClamp;
    public float WallFallAcc;

    public float WallJumpVelocityX;
    public float WallJumpVelocityY;
    public float WallJumpSpeedLimit = 15f;

    public float WallJumpStopTime = 0.3f;
    public float ClimbVelocity = 10f;
    public float WallGlueVelocity;

    public float FloorGlueVelocity;
    public bool WallJump = true;
    public int InAirJumpCount;
    public float WallJumpAccDelay;
    public float Inertia = 1f;
    public float ClimbOffTimeout = 1f;
}

[Serializable]
public class StateParams
{
    public Acc linear;
    public Acc angular;
    public float inertia;
}
