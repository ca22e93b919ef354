namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Fixture action.
    /// </summary>
    public delegate void FixtureDelegate(Fixture fixture);
}
