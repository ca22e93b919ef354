/*
 * Shows one game banner and makes its play button call the data's action.
 */
using Assets.Scripts.Game.UI.Views.KnowledgeBase;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Settings.More
{
    public class MoreGame : MonoBehaviour
    {
        public Button PlayButton;
        public Image  Banner;

        public void Initialize(MoreGameData data)
        {
            PlayButton.onClick.AddListener(data.action.Invoke);
            Banner.sprite = data.Image;
        }
    }
}
