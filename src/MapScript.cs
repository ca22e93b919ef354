/*
 * Tracks collectables and checkpoints for the map under this object, and can copy the current map
 * scene into a separate snapshot scene. Collected counts are recounted on every read, while the
 * totals are fixed in Awake.
 */
using System.Linq;
using Assets.RaceForNuts.Objects;
using UnityEngine;
using RaceForNuts.Objects;
using UnityEngine.SceneManagement;
using CheckPoint = RaceForNuts.Objects.CheckPoint;

public class MapScript : MonoBehaviour
{
    public GameplaySettings settings;

    public int ManaCollected
    {
        // Includes inactive children, since taken mana deactivates its object.
        get { return gameObject.GetComponentsInChildren<ManaScript>(true).Count(mana => mana.taken); }
    }

    public int ManaCount { get; private set; }

    public int NutsCollected
    {
        get { return gameObject.GetComponentsInChildren<NutScript>(true).Count(nut => nut.taken); }
    }

    public int CoinsCollected
    {
        get { return gameObject.GetComponentsInChildren<CoinScript>(true).Count(coin => coin.taken); }
    }

    public int CoinsCount { get; private set; }

    public CheckPoint lastCheckpoint { get; private set; }

    public void Awake()
    {
        // Counts only the children active at Awake, unlike the collected getters.
        CoinsCount = gameObject.GetComponentsInChildren<CoinScript>().Length;
        ManaCount = gameObject.GetComponentsInChildren<ManaScript>().Length;
    }

    public void OnCheckpoint(RaceForNuts.Objects.CheckPoint checkpoint)
    {
        lastCheckpoint = checkpoint;

        if (checkpoint.type == RaceForNuts.Objects.CheckPointType.Snapshot)
        {
            TakeMapSnapshot();
        }
    }

    public void TakeMapSnapshot()
    {
        var snapshotScene = SceneManager.GetSceneByName("MapSnapshot");
        if (!snapshotScene.IsValid())
        {
            snapshotScene = SceneManager.CreateScene("MapSnapshot");
        }
        var sceneController = FindObjectOfType<SceneController>();
        var currentScene = sceneController.currentMap;
        // Every root object of the map goes under one inactive holder, so a single Instantiate
        // copies the whole map and the copy stays inactive.
        var childs = currentScene.Value.GetRootGameObjects();
        var snapshotDisabler = new GameObject("Disabled");
        // Objects detached from it stay in its scene, so it is made in the map's scene.
        SceneManager.MoveGameObjectToScene(snapshotDisabler, currentScene.Value);
        snapshotDisabler.SetActive(false);
        foreach (var child in childs)
        {
            // The holder has an identity transform, so parenting without keeping world position
            // leaves each object where it was.
            child.transform.SetParent(snapshotDisabler.transform, false);
        }
        var mapCopy = Instantiate(snapshotDisabler);
        var currentSceneActive = SceneManager.GetActiveScene();
        // The map scene is active only around the detach; the previous active scene is restored
        // right after.
        SceneManager.SetActiveScene(currentScene.Value);
        snapshotDisabler.transform.DetachChildren();
        SceneManager.SetActiveScene(currentSceneActive);
        DestroyObject(snapshotDisabler);
        // The inactive copy becomes the content of the snapshot scene.
        SceneManager.MoveGameObjectToScene(mapCopy, snapshotScene);
    }
}
