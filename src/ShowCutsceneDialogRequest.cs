/*
 * Request bundling cutscene stages, a completion callback and a cutscene actor prefab.
 */
using System;

public struct ShowCutsceneDialogRequest
{
    public CutSceneStage[] messages;
    public Action onComplete;
    public CutSceneActorScript cutScenePrefab;
}
