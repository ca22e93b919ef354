/*
 * Parameters for a coin-earn animation: effect parent, start point, amount, bulk size and
 * completion callback.
 */
using RaceForNuts;
using UnityEngine;
using Utils;
using System;
using Easing = Utils.Easing;

public struct AniamateCoinsEarn
{
    public GameObject effectParent;
    public Vector3 from;
    public int amount;
    public int bulkSize;
    public Action onComplete;
}
