/*
 * Coroutine extensions that run routines on the UnityEvents.instance host and can chain an action
 * after a routine, await several routines, or delay an action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class YieldUtils
{
    public static Coroutine Run(this IEnumerator routine)
    {
        // With no host, nothing starts and null is returned.
        return UnityEvents.instance ? UnityEvents.instance.StartCoroutine(routine) : default;
    }
    public static Coroutine Then(this Coroutine routine, Action action)
    {
        return ThenRoutine(routine, action).Run();
    }
    private static IEnumerator ThenRoutine(Coroutine routine, Action action)
    {
        yield return routine;
        action.SafeInvoke();
    }
    public static Coroutine Await(this IEnumerable<Coroutine> routines)
    {
        return AwaitRoutine(routines).Run();
    }
    private static IEnumerator AwaitRoutine(IEnumerable<Coroutine> routines)
    {
        // The routines are already running in parallel, so this finishes after the last one
        // completes.
        foreach (var routine in routines)
            yield return routine;
    }
    public static Coroutine DelayedCall(this Action action, float delay, Func<bool> predicate = null)
    {
        return UnityEvents.instance ? Delay(action, delay, predicate).Run() : default;
    }
    private static IEnumerator Delay(Action action, float delay, Func<bool> predicate = null)
    {
        // Realtime waiting ignores Time.timeScale, so pausing at scale zero doesn't stall the
        // delay.
        yield return new WaitForSecondsRealtime(delay);

        // A predicate that returns false when the delay ends cancels the action, and a null
        // predicate always lets it run.
        if (predicate is object && !predicate())
            yield break;

        action();
    }
}
