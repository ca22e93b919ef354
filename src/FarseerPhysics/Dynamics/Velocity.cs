/*
 * Pairs a float w with an FVector2 v; SolverData holds an array of these.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    //Velocity
    public struct Velocity
    {
        public float w;
        public FVector2 v;
    }
}
