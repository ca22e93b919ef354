/*
 * Internal struct pairing a Body with a Min and Max float range.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common.PhysicsLogic
{
    internal struct ShapeData
    {
        public float Max;

        public float Min;

        public Body Body;
    }
}
