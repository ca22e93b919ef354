/*
 * Fills a coin-pack tile the same way as the booster tile, except that the mark image also takes
 * its sprite from the data.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Store.Money
{
    /// <summary>
    /// Plain data for one coin tile; Mark is read only when HasMark is true.
    /// </summary>
    public class MoneyData
    {
        public int    RewardValue;
        public int    PayValue;
        public Sprite Icon;
        public bool   HasMark;
        public Sprite Mark;
    }

    public class MoneyShipment : MonoBehaviour
    {
        public TextMeshProUGUI RewardValue;
        public TextMeshProUGUI PayValue;
        public Image           Icon;
        public Image           Mark;

        public void Initialize(MoneyData data)
        {
            RewardValue.text = data.RewardValue.ToString();
            PayValue.text = data.PayValue.ToString();
            Icon.sprite = data.Icon;
            // When HasMark is false the mark is hidden and keeps its old sprite.
            Mark.gameObject.SetActive(false);
            if(!data.HasMark)
                return;
            Mark.gameObject.SetActive(true);
            Mark.sprite = data.Mark;
        }
    }
}
