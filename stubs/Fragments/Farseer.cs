// Stand-in for the Farseer Physics types that the Farseer fragment in src/ names but does not hold (library not rebuilt):
// each is only a field, parameter or delegate type there and no member is used, so each is the plainest empty type.

namespace FarseerPhysics.Common
{
    public struct FixedArray2<T>
    {
    }

    public struct FixedArray3<T>
    {
    }
}

namespace FarseerPhysics.Collision
{
    public struct AABB
    {
    }
}

namespace FarseerPhysics.Dynamics
{
    public class Body
    {
    }

    public class Fixture
    {
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
    }

    public sealed class ContactVelocityConstraint
    {
    }
}

namespace FarseerPhysics.Controllers
{
    public abstract class Controller
    {
    }
}

namespace FarseerPhysics.Dynamics.Joints
{
    public abstract class FarseerJoint
    {
    }
}
