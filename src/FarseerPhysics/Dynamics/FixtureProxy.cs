using FarseerPhysics.Collision;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// A fixture proxy used by the broad-phase.
    /// </summary>
    public struct FixtureProxy
    {
        /// <summary>
        /// The AABB for this proxy.
        /// </summary>
        public AABB AABB;
        /// <summary>
        /// The child index.
        /// </summary>
        public int ChildIndex;

        /// <summary>
        /// The fixture.
        /// </summary>
        public Fixture Fixture;

        /// <summary>
        /// The proxy id.
        /// </summary>
        public int ProxyId;
    }
}
