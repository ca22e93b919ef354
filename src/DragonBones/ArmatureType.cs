namespace DragonBones
{
    /// <summary>
    /// - The armature type defines the behavior of armature in time line.
    /// - 骨架类型定义骨架在时间轴中的行为。
    /// </summary>
    /// <version>DragonBones 3.0</version>
    /// <language>zh_CN</language>
    public enum ArmatureType
    {
        /// <summary>
        /// - The first frame is not automatically played.
        /// - 第一帧不会自动播放。
        /// </summary>
        /// <version>DragonBones 3.0</version>
        /// <language>zh_CN</language>
        Armature = 0,
        /// <summary>
        /// - The first frame will automatically play.
        /// - 第一帧会自动播放。
        /// </summary>
        /// <version>DragonBones 3.0</version>
        /// <language>zh_CN</language>
        MovieClip = 1,
        /// <summary>
        /// 专用骨架，舞台实例。
        /// </summary>
        /// <internal/>
        /// <version>DragonBones 3.0</version>
        /// <language>zh_CN</language>
        Stage = 2
    }
}
