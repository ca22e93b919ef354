using System;
using Assets.Scripts.GameV2.UI.Loading;
using RaceForNuts;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The home scene's start of a level: a life is spent and the level scene is loaded behind the
/// loading view. Without a life the energy dialog opens instead.
/// </summary>
public class MapSceneScript : MonoBehaviour
{
    private Action disposeActions;

    void Awake()
    {
        disposeActions += GlobalRequest.SetHandler<PlayRequest>(request =>
        {
            request.result = Play();
            return request;
        });
    }

    void OnDestroy()
    {
        disposeActions.SafeInvoke();
    }

    public void PlayButtonPressed()
    {
        Play();
    }

    bool Play()
    {
        var levelCost = GlobalRequest.Request(new TrySpendHealthRequest());
        if (!levelCost.result)
        {
            Dialogs.Show<HealthUIView>().Show();
            return false;
        }
        LoadingScript.instance.NeedProgress = false;
        LoadingScript.instance.Show(YieldUtils.Run(SceneUtils.LoadScene("TestScene", LoadSceneMode.Single, null)));
        return true;
    }
}
