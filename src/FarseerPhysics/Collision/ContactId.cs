using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Features is four bytes and Key a 32-bit uint, equal in size.
    /// </summary>
    public struct ContactID
    {
        public ContactFeature Features;
        public uint Key; // Used to quickly compare contact ids.
    }
}
