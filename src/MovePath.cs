/*
 * Moves a Rigidbody2D along a node path by advancing a 0..1 progress value at Speed units per
 * second, in the direction set by speedScale. While Playing and in Action, FixedUpdate first waits
 * out any pause and then advances progress. It fires the end events when 0 or 1 is crossed and
 * folds progress according to Loop. Finally it places the body through SetProgress.
 */
using System;
using System.Linq;
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One path vertex; NeedStop reads its pause flags when progress crosses it.
/// </summary>
[Serializable]
public class PathNode
{
    public Vector2 position;
    public float rotation;
    public bool pauseForward;
    public bool pauseBackward;
}

public class MovePath : RaceForNuts.Objects.Path
{
    public Rigidbody2D body;
    public bool Playing;
    public float Speed;
    public float PauseTime;
    private float _pauseTime;
    [HideInInspector][SerializeField]
    private float speedScale = 1f;

    [Range(0, 1)]
    public float progress;

    [ScriptEvent]
    public UnityEvent EndReached;

    [ScriptEvent]
    public UnityEvent StartReached;

    private void FixedUpdate()
    {
        if (!Playing)
            return;

        if (SelfState != EnemyState.Action)
            return;

        if (_pauseTime > 0f)
        {
            _pauseTime -= Time.deltaTime;
            return;
        }

        var totalLength = GetTotalLength();
        // Dividing by the path length makes Speed units per second: Speed 2 on a 10-unit path with
        // a 0.02 s step adds 0.004.
        var increment = Speed * speedScale * Time.deltaTime / totalLength;
        
        // Stopping here still lets this step move the body.
        if (NeedStop(progress, progress + increment))
        {
            Playing = false;
        }
              
        var after = progress + increment;

        var current = after;

        PathNode leftP, rightP;
        GetPoints(ref current, out leftP, out rightP);

        if (progress < 1f && after >= 1f)
        {
            EndReached.Invoke();
            _pauseTime = PauseTime;
        }
        if (progress > 0f && after <= 0f)
        {
            StartReached.Invoke();
            _pauseTime = PauseTime;
        }

        progress = after;
        // Example: 1.004 becomes 0.996 and the direction turns backward. A circular loop wraps it
        // to 0.004 instead, and any other loop type clamps it.
        if (Loop == RaceForNuts.Objects.LoopType.PingPong)
        {
            if (progress >= 1f)
            {
                speedScale = -1f;
            }
            if (progress <= 0f)
            {
                speedScale = 1f;
            }

            progress = Mathf.PingPong(progress, 1);
        }
        else if (Loop == RaceForNuts.Objects.LoopType.Circular)
        {
            progress = Mathf.Repeat(progress, 1);
        }

        progress = Mathf.Clamp01(progress);

        SetProgress(progress);
    }

    public bool NeedStop(float beforeProgress, float afterProgress)
    {
        PathNode beforeLeftP, beforeRightP;
        GetPoints(ref beforeProgress, out beforeLeftP, out beforeRightP);

        PathNode afterLeftP, afterRightP;
        GetPoints(ref afterProgress, out afterLeftP, out afterRightP);

        // Crossing a node forward (right end before, left end after) stops on that node's
        // pauseBackward flag, and crossing it backward checks pauseForward. Nodes are compared by
        // reference.
        if (beforeRightP == afterLeftP && beforeRightP.pauseBackward ||
            beforeLeftP == afterRightP && beforeLeftP.pauseForward)
        {
            return true;
        }

        return false;
    }

    [ScriptMethod]
    public void SetProgress(float progress)
    {
        SetStateToBody(progress, body, true);
    }

    public void SetSpeed(float speed)
    {
        Speed = speed;
    }

    public void SetPauseTimer(float awaitTimer)
    {
        PauseTime = awaitTimer;
    }

    /// <summary>
    /// Keeps the body placed at progress when values change in the inspector.
    /// </summary>
    private void OnValidate()
    {
        SetProgress(progress);
    }

    [ContextMenu("Pivot to Center")]
    void  PivotToCenter()
    {
        // Moves the transform to the mean node position and subtracts that mean from every node,
        // so the nodes end up centred on the pivot.
        var count = points.Count;
        var mid = points.Aggregate(Vector2.zero, (r, p) => r + p.position) / count;
        transform.position += (Vector3)mid;

        points.ForEach(p => p.position -= mid);
    }

    [ScriptMethod]
    public void Play()
    {
        Playing = true;
    }

    [ScriptMethod]
    public void Forward()
    {
        speedScale = 1f;
    }

    [ScriptMethod]
    public void Backward()
    {
        speedScale = -1f;
    }

    [ScriptMethod]
    public void Stop()
    {
        Playing = false;
    }

    public void Reverse()
    {
        speedScale = -speedScale;
    }
}
