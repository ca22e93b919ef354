namespace DragonBones
{
    /// <summary>
    /// - The slot display type.
    /// - 插槽显示对象类型。
    /// </summary>
    /// <version>DragonBones 3.0</version>
    /// <language>en_US</language>
    public enum DisplayType
    {
        /// <summary>
        /// - The display object is a regular texture.
        /// - 该显示对象是普通的贴图。
        /// </summary>
        /// <version>DragonBones 5.6</version>
        /// <language>zh_CN</language>
        Image = 0,
        /// <summary>
        /// - The display object is a armature.
        /// - 该显示对象是骨架。
        /// </summary>
        /// <version>DragonBones 5.6</version>
        /// <language>zh_CN</language>
        Armature = 1,
        /// <summary>
        /// - The display object is a mesh.
        /// - 该显示对象是网格。
        /// </summary>
        /// <version>DragonBones 5.6</version>
        /// <language>zh_CN</language>
        Mesh = 2
    }
}
