namespace DragonBones
{
    /// <summary>
    /// - Frame event type.
    /// - 帧事件类型。
    /// </summary>
    /// <version>DragonBones 3.0</version>
    /// <language>en_US</language>
    public enum ActionType
    {
        /// <summary>
        /// Values are explicit, so reordering these lines keeps each action's number.
        /// </summary>
        Play = 0,
        Stop = 1,
        GotoAndPlay = 2,
        GotoAndStop = 3,
        FadeIn = 4,
        FadeOut = 5,
    }
}
