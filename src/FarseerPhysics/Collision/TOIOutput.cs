namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Output parameters for TimeOfImpact.
    /// </summary>
    public struct TOIOutput
    {
        public TOIOutputState State;
        /// <summary>
        /// T is a fraction of the swept interval, from 0 to 1.
        /// </summary>
        public float T;
    }
}
