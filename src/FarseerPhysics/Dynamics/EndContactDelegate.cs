/*
 * Callback taking a Contact and returning nothing.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate void EndContactDelegate(Contacts.Contact contact);
}
