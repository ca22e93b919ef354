/*
 * A class with no members.
 */
namespace DevToDev
{
    public class MacOSHelperNative
    {
    }
}
