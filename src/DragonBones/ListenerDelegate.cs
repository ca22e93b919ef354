namespace DragonBones
{
    /// <summary>
    /// - The event listener function.
    /// - 事件侦听函数。
    /// </summary>
    /// <param name="type">
    /// - The event type.
    /// - 事件类型。
    /// </param>
    /// <param name="eventObject">
    /// - The event object.
    /// - 事件对象。
    /// </param>
    /// <version>DragonBones 3.0</version>
    /// <language>en_US</language>
    public delegate void ListenerDelegate<T>(string type, T eventObject);
}
