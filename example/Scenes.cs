// The scenes and assets the game loads by name, built in code from the game's own classes as a scene file would wire them.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Scenes
    {
        public const string First = HomeScene.StartMenu;

        public static void Register()
        {
            HomeScene.Register();
            Maps.Register();
            LevelScene.Register();
        }

        public static void Start()
        {
            SceneManager.LoadScene(First);
        }
    }
}
