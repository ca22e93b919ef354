/*
 * Bundles a TimeStep with the Position and Velocity arrays used in one solver step.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public struct SolverData
    {
        public TimeStep step;
        public Position[] positions;
        public Velocity[] velocities;
    }
}
