/*
 * Publishes the last awoken instance through a static field, alongside its main menu view and
 * dialogs layer.
 */
using Assets.Scripts.Game.UI.Views.MainMenu;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    public class UIController : MonoBehaviour
    {
        public static UIController Instance;
        public MainMenuUIView MainMenu;
        public DialogsLayer DialogsLayer;

        private void Awake()
        {
            Instance = this;
        }
    }
}
