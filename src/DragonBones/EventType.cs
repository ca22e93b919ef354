namespace DragonBones
{
    /// <summary>
    /// - Animation frame event enumeration.
    /// - 动画帧事件枚举。
    /// </summary>
    /// <seealso cref="EventObject"/>
    /// <version>DragonBones 4.5</version>
    /// <language>zh_CN</language>
    public enum EventType
    {
        /// <summary>
        /// Starts at 10; no member is zero, so default(EventType) matches none.
        /// </summary>
        Frame = 10,
        Sound = 11,
    }
}
