namespace DragonBones
{
    /// <summary>
    /// - The animation fade out mode.
    /// - 动画淡出模式。
    /// </summary>
    /// <version>DragonBones 4.5</version>
    /// <language>en_US</language>
    public enum AnimationFadeOutMode
    {
        /// <summary>
        /// - Do not fade out of any animation states.
        /// - 不淡出任何的动画状态。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        None = 0,
        /// <summary>
        /// - Fade out the animation states of the same layer.
        /// - 淡出同层的动画状态。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        SameLayer = 1,
        /// <summary>
        /// - Fade out the animation states of the same group.
        /// - 淡出同组的动画状态。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        SameGroup = 2,
        /// <summary>
        /// - Fade out of animation states of the same layer and group.
        /// - 淡出同层并且同组的动画状态。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        SameLayerAndGroup = 3,
        /// <summary>
        /// - Fade out of all animation states.
        /// - 淡出所有的动画状态。
        /// </summary>
        All = 4,
    }
}
