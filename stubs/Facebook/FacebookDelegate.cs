// Stand-in for Facebook.Unity.FacebookDelegate<T> (Facebook SDK for Unity, not rebuilt): the callback of every FB call.

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
