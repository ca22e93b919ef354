using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.GameV2.UI.Loading
{
    /// <summary>
    /// Scene loads that can be awaited from a coroutine.
    /// </summary>
    public static class SceneUtils
    {
        /// <summary>
        /// Loads the scene and ends when it is loaded; the load is added to progress when one is
        /// given, so a loading bar can follow it.
        /// </summary>
        public static IEnumerator LoadScene(string scene, LoadSceneMode mode, AssetBundleManager.LoadingProgress progress)
        {
            var operation = LoadSceneAsync(scene, mode);
            if (progress != null)
            {
                progress.Add(operation);
            }
            yield return operation;
        }

        public static AsyncOperation LoadSceneAsync(string scene, LoadSceneMode mode)
        {
            return SceneManager.LoadSceneAsync(scene, mode);
        }
    }
}
