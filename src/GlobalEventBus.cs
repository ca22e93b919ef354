using System;
using Assets.Scripts.Base.Services.Event;

/// <summary>
/// Static entry to one EventService: struct events are delivered at once to their subscribers, in
/// the order they subscribed.
/// </summary>
public static class GlobalEventBus
{
    private static readonly EventService service = new EventService();

    /// <summary>
    /// Returns the action that unsubscribes the handler.
    /// </summary>
    public static Action Subscribe<T>(Action<T> handler) where T : struct
    {
        service.AddSubscriber(handler);
        return () => service.Unsubscribe(handler);
    }

    public static void Send<T>(T e) where T : struct
    {
        service.Send(e);
    }

    public static void Send<T>() where T : struct
    {
        service.Send(default(T));
    }
}
