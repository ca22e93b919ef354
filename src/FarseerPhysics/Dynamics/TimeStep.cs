namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// This is an internal structure.
    /// </summary>
    public struct TimeStep
    {
        /// <summary>
        /// time step
        /// </summary>
        public float dt;

        /// <summary>
        /// dt * inv_dt0
        /// </summary>
        public float dtRatio;

        /// <summary>
        /// dt 1/60 gives inv_dt 60; dtRatio is 1 while dt stays unchanged.
        /// </summary>
        public float inv_dt; // 1 / dt
    }
}
