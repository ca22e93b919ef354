/*
 * Pairs a float a with an FVector2 c; SolverData holds an array of these.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public struct Position
    {
        public float a;
        public FVector2 c;
    }
}
