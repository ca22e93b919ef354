using System;

/// <summary>
/// Completed is raised when the actor hides; Skip either advances a stage or hides.
/// </summary>
public interface ICutSceneActor
{
    event Action Completed;
    void Skip();
    void Show(CutSceneStage[] stages);
    void Hide();
}
