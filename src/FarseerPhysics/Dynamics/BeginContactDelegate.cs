/*
 * Callback taking a Contact and returning a bool.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate bool BeginContactDelegate(Contacts.Contact contact);
}
