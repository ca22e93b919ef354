/*
 * Where a resource is loaded from: Local, StreamingAsset or Server.
 */
namespace Assets.Scripts.Core.Services
{
    public enum ResourceLoadType
    {
        Local,
        StreamingAsset,
        Server
    }
}
