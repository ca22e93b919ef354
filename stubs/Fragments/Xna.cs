// Stand-in for the XNA vector type of the Farseer Unity port (library not rebuilt): the Farseer fragment in src/
// only names Microsoft.Xna.Framework.FVector2 as a field and parameter type and never touches a member.

namespace Microsoft.Xna.Framework
{
    public struct FVector2
    {
    }
}
