/*
 * Arcade screen view that hooks the settings button on Awake and lets callers show or hide the aim
 * markers and the timer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Arcade
{
	public class ArcadeUIView : MonoBehaviour
	{
        public AimsView Aims;

		public GameObject TimerContainer;
		public GameTimer Timer;

        public Button SettingsButton;

        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            SettingsButton.onClick.AddListener(ShowPause);

        }

        private void ShowPause()
        {

        }

        public void SetAimsState(bool state)
        {
            Aims.gameObject.SetActive(state);
        }

        public void SetTimerState (bool state)
        {
            // Toggles the whole container rather than the GameTimer component, so everything
            // inside it hides too.
            TimerContainer.gameObject.SetActive (state);
        }
	}
}
