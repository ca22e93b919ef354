/*
 * Fills one booster store tile from a BoosterData: the reward and pay amounts as text, the icon
 * sprite, and a mark image that is shown only when HasMark is set.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Store.Boosters
{
    public class BoosterShipment : MonoBehaviour
    {
        public TextMeshProUGUI RewardValue;
        public TextMeshProUGUI PayValue;
        public Image           Icon;
        public Image           Mark;

        public void Initialize(BoosterData data)
        {
            RewardValue.text = data.RewardValue.ToString();
            PayValue.text = data.PayValue.ToString();
            Icon.sprite = data.Icon;
            // The mark is hidden first so that a reused tile does not keep a mark from earlier
            // data.
            Mark.gameObject.SetActive(false);
            if(!data.HasMark)
                return;
            Mark.gameObject.SetActive(true);
        }
    }
}
