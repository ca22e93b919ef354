using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.GameLoop
{
    /// <summary>
    /// The game-loop tutorial: its slides one at a time. Next goes on to the next slide and closes
    /// the tutorial after the last one.
    /// </summary>
    public class GameLoopUIView : MonoBehaviour
    {
        public GameObject[] Slides;
        public Button NextButton;
        public Button CloseButton;

        private int _current;

        private void Awake()
        {
            NextButton.onClick.AddListener(Next);
            CloseButton.onClick.AddListener(Close);
        }

        public void Show()
        {
            ShowSlide(0);
        }

        public void Next()
        {
            if (_current + 1 < Slides.Length)
            {
                ShowSlide(_current + 1);
            }
            else
            {
                Close();
            }
        }

        public void Close()
        {
            Dialogs.Close(this);
        }

        private void ShowSlide(int index)
        {
            _current = index;
            for (int i = 0; i < Slides.Length; i++)
            {
                Slides[i].SetActive(i == index);
            }
        }
    }
}
