using UnityEngine.SceneManagement;

namespace Assets.Scripts.GameV2.UI.Loading
{
    public static class LoadingUI
    {
        /// <summary>
        /// The scene of the main menu and the home map.
        /// </summary>
        private const string HomeScene = "Home";

        /// <summary>
        /// Loads the home scene behind the loading view and hides the view once the scene is there.
        /// </summary>
        public static void GoHome()
        {
            LoadingScript.instance.Show(() =>
                YieldUtils.Run(SceneUtils.LoadScene(HomeScene, LoadSceneMode.Single, null))
                    .Then(() => LoadingScript.instance.Hide()));
        }
    }
}
