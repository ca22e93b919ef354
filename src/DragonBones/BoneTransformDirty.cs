namespace DragonBones
{
    /// <summary>
    /// - Bone transform dirty property.
    /// - 骨骼变换脏属性。
    /// </summary>
    /// <internal/>
    /// <version>DragonBones 4.5</version>
    /// <language>zh_CN</language>
    public enum BoneTransformDirty
    {
        /// <summary>
        /// - The transform is not dirty.
        /// - 变换不脏。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        None = 0,
        /// <summary>
        /// - The self transform is dirty.
        /// - 自己的变换脏了。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        Self = 1,
        /// <summary>
        /// - All of the descendant transform are dirty.
        /// - 自己和子孙的变换都脏了。
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>zh_CN</language>
        All = 2,
    }
}
