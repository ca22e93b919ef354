// Stand-in for Facebook.Unity.HttpMethod (Facebook SDK for Unity, not rebuilt): the verb of a Graph API call.

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        DELETE
    }
}
