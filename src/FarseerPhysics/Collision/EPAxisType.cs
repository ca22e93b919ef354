namespace FarseerPhysics.Collision
{
    /// <summary>
    /// This holds the axis type for edge position axis computation
    /// </summary>
    public enum EPAxisType
    {
        /// <summary>
        /// Unknown is zero, so a default EPAxis has no chosen axis.
        /// </summary>
        Unknown,
        EdgeA,
        EdgeB
    }
}
