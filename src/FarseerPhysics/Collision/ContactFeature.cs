namespace FarseerPhysics.Collision
{
    /// <summary>
    /// The features that intersect to form the contact point
    /// This must be 4 bytes or less.
    /// </summary>
    public struct ContactFeature
    {
        /// <summary>
        /// Four bytes in total; each index field caps at 255.
        /// </summary>
        public byte IndexA;
        public byte IndexB;
        public byte TypeA;
        public byte TypeB;
    }
}
