using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CutSceneLayer : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Static: true from ShowDialog until the actor completes or the layer is destroyed.
	/// </summary>
	public static bool HasActiveScene = false;
	private Action DisposeActions;
	private void Awake()
	{
		DisposeActions += GlobalRequest.SetHandler<ShowCutsceneDialogRequest>(ShowDialog);
	}

	private void OnDestroy()
	{
		DisposeActions.SafeInvoke();
		HasActiveScene = false;
	}

	/// <summary>
	/// A click anywhere on the layer skips every actor below it.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		var actors = GetComponentsInChildren<ICutSceneActor>();
		foreach (var actor in actors)
			actor.Skip();
	}

	public ShowCutsceneDialogRequest ShowDialog(ShowCutsceneDialogRequest request)
	{
		ShowDialog(request.messages, request.onComplete, request.cutScenePrefab);
		return request;
	}

	/// <summary>
	/// Without a prefab the existing child actor is reused, and its Completed handlers of this call
	/// remove themselves once it completes; a prefab instance is destroyed once it completes.
	/// </summary>
	public void ShowDialog(CutSceneStage[] messages, Action OnComplete, CutSceneActorScript cutScenePrefab)
	{
		HasActiveScene = true;
		var actor = GetComponentInChildren<CutSceneActorScript>();
		if (cutScenePrefab)
		{
			actor = Instantiate(cutScenePrefab, transform, false);
		}
		var onComplete = OnComplete.MakeCallOnce();
		Action completed = null;
		completed = () => { HasActiveScene = false; actor.Completed -= onComplete; actor.Completed -= completed; };
		actor.Completed += onComplete;
		actor.Completed += completed;
		if (cutScenePrefab) actor.Completed += () => Destroy(actor.gameObject);
		actor.Show(messages);
	}
}
