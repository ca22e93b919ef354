/*
 * Parameters for a nut-spend animation: effect parent, a fixed target or a position function,
 * amount and completion callback.
 */
using RaceForNuts;
using System;
using UnityEngine;
using Utils;
using Easing = Utils.Easing;

public struct AniamateNutsSpend
{
    public GameObject effectParent;
    public Vector3 target;
    public Func<Vector3> positionFunc;
    public int amount;
    public Action onComplete;
}
