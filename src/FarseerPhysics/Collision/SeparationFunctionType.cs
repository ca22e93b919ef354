namespace FarseerPhysics.Collision
{
    /// <summary>
    /// This encodes the seperation function type
    /// </summary>
    public enum SeparationFunctionType
    {
        /// <summary>
        /// Points is zero, the default separation function type.
        /// </summary>
        Points,
        FaceA,
        FaceB
    };
}
