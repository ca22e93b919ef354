using System;

/// <summary>
/// Completed holds references to its subscribers until they unsubscribe.
/// </summary>
public interface ICutSceneActor
{
    void Skip();
    event Action Completed;
}
