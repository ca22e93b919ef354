using UnityEngine;

/// <summary>
/// An asset that AssetBundleManager.LoadResource fills once its pack is loaded; a coroutine can
/// wait on it.
/// </summary>
public class AssetRequest<T> : CustomYieldInstruction where T : Object
{
    public T asset;

    public override bool keepWaiting
    {
        get { return asset == null; }
    }
}
