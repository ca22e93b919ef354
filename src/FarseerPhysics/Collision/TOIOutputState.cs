namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Describes the TOI output  the state
    /// </summary>
    public enum TOIOutputState
    {
        /// <summary>
        /// Unknown is zero, the State of a default TOIOutput.
        /// </summary>
        Unknown,
        Failed,
        Overlapped,
        Touching,
        Seperated
    }
}
