using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.KnowledgeBase
{
    /// <summary>
    /// One row of the quest list: the quest's text and price, the button that completes it while
    /// it is open, and the mark of a completed one.
    /// </summary>
    public class QuestItemView : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public TextMeshProUGUI Price;
        public Button CompleteButton;
        public GameObject CompletedMark;

        /// <summary>
        /// A quest not yet open is not listed.
        /// </summary>
        public void SetState(bool available, bool completed)
        {
            gameObject.SetActive(available || completed);
            CompleteButton.gameObject.SetActive(available && !completed);
            CompletedMark.SetActive(completed);
        }
    }
}
