using System;

/// <summary>
/// Completed is raised when the actor hides; Skip either advances a stage or hides.
/// Completed holds references to its subscribers until they unsubscribe.
/// </summary>
public interface ICutSceneActor
{
    event Action Completed;
    void Skip();
    void Show(CutSceneStage[] stages);
    void Hide();
}
