using System;
using System.Collections.Generic;

/// <summary>
/// Synchronous requests by type: one handler per request type answers them. A request nobody
/// answers comes back unchanged.
/// </summary>
public static class GlobalRequest
{
    private static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

    /// <summary>
    /// Replaces the handler of this request type. The returned action removes it, unless another
    /// handler has replaced it since.
    /// </summary>
    public static Action SetHandler<TRequest, TResponse>(Func<TRequest, TResponse> handler)
    {
        var type = typeof(TRequest);
        handlers[type] = handler;
        return () =>
        {
            Delegate current;
            if (handlers.TryGetValue(type, out current) && current == (Delegate)handler)
                handlers.Remove(type);
        };
    }

    public static Action SetHandler<T>(Func<T, T> handler)
    {
        return SetHandler<T, T>(handler);
    }

    public static Action SetHandler<T>(Func<T> handler)
    {
        return SetHandler<T, T>(request => handler());
    }

    public static TResponse Request<TRequest, TResponse>(TRequest request)
    {
        Delegate handler;
        if (handlers.TryGetValue(typeof(TRequest), out handler))
            return ((Func<TRequest, TResponse>)handler)(request);
        return request is TResponse unanswered ? unanswered : default(TResponse);
    }

    public static T Request<T>(T request)
    {
        return Request<T, T>(request);
    }

    public static T Request<T>()
    {
        return Request<T, T>(default(T));
    }
}
