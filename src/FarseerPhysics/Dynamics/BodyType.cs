namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// The body type.
    /// static: zero mass, zero velocity, may be manually moved
    /// kinematic: zero mass, non-zero velocity set by user, moved by solver
    /// dynamic: positive mass, non-zero velocity determined by forces, moved by solver
    /// </summary>
    public enum BodyType
    {
        /// <summary>
        /// Static is zero, so a default BodyType gives a zero-mass, non-moving body.
        /// </summary>
        Static,
        Kinematic,
        Dynamic
    }
}
