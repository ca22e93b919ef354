using System;

/// <summary>
/// Null-safe helpers for delegates.
/// </summary>
public static class ActionExtention
{
    public static void SafeInvoke(this Action action)
    {
        if (action != null)
            action();
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg)
    {
        if (action != null)
            action(arg);
    }

    /// <summary>
    /// Delegates are immutable, so this only empties the copy passed in: the caller's field or
    /// event keeps its handlers until it is set to null itself.
    /// </summary>
    public static void ClearAllHandlers(this Action action)
    {
        if (action == null)
            return;
        foreach (Action handler in action.GetInvocationList())
            action -= handler;
    }

    /// <summary>
    /// Returns a wrapper that runs the action on its first call only; a null action gives a
    /// wrapper that does nothing.
    /// </summary>
    public static Action MakeCallOnce(this Action action)
    {
        bool called = false;
        return () =>
        {
            if (called)
                return;
            called = true;
            action.SafeInvoke();
        };
    }
}
