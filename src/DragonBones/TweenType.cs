namespace DragonBones
{
    /// <summary>
    /// - Animation tween type.
    /// - 动画补间类型。
    /// </summary>
    /// <version>DragonBones 3.0</version>
    /// <language>en_US</language>
    public enum TweenType
    {
        /// <summary>
        /// - No tween, the tween timeline or frame show (only showing a still frame).
        /// - 没有补间，只会显示一个静止的动画帧。
        /// </summary>
        /// <version>DragonBones 3.0</version>
        /// <language>zh_CN</language>
        None = 0,
        /// <summary>
        /// - There is a tween of the time line or frame.
        /// - 时间轴或帧有补间。
        /// </summary>
        Once = 1,
        /// <summary>
        /// - The tween always.
        /// - 总是有补间。
        /// </summary>
        Always = 2
    }
}
