// Stand-in for DevToDev.AccrualType (DevToDev analytics SDK, not rebuilt): how a currency amount was obtained.

namespace DevToDev
{
    public enum AccrualType
    {
        Purchased
    }
}
