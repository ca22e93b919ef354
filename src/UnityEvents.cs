using System;
using UnityEngine;

/// <summary>
/// Persistent host of the engine's callbacks for plain classes: it runs YieldUtils' coroutines and
/// passes Update, OnGUI, pause and quit on as static events.
/// </summary>
public class UnityEvents : Singleton<UnityEvents>
{
    /// <summary>
    /// Raised every frame with the frame's scaled delta time.
    /// </summary>
    public static event Action<float> OnUpdate;
    public static event Action OnGUICallback;
    public static event Action<bool> ApplicationPause;
    public static event Action ApplicationQuit;

    private void Update()
    {
        OnUpdate.SafeInvoke(Time.deltaTime);
    }

    private void OnGUI()
    {
        OnGUICallback.SafeInvoke();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        ApplicationPause.SafeInvoke(pauseStatus);
    }

    private void OnApplicationQuit()
    {
        ApplicationQuit.SafeInvoke();
    }
}
