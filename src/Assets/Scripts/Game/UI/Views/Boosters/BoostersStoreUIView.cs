/*
 * A purchase dialog for a single booster. UpdateView fills the icon, price, localized name and
 * description from a BoosterData and keeps that data for the purchase. The Buy button hands the
 * data to BoostersStore.BuyBooster. Only if the purchase succeeds does the dialog invoke OnBought,
 * refresh any BoostersUIView in the scene and close itself. Show clears OnBought, so callers must
 * assign their callback after calling Show.
 */
using System;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Boosters
{
    public class BoostersStoreUIView : MonoBehaviour
    {

        public Button CloseButton;
        public Button BuyButton;
        public Image BoosterIcon;
        public TextMeshProUGUI PriceText;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI boosterDescriptionText;
        private LocalizeText _localizeText;
        
        
        private BoosterData _boosterDataForBuy;
        public Action OnBought;

        public void Start()
        {
            CloseButton.onClick.AddListener(Close);
            BuyButton.onClick.AddListener(OnBuyButtonPress);
        }
        public void Close()
        {
            Dialogs.Close<BoostersStoreUIView>(this);
        }

        public void Show()
        {
            OnBought = null;
        }

        public void UpdateView(BoosterData boosterData)
        {
            _boosterDataForBuy = boosterData;
            BoosterIcon.sprite = _boosterDataForBuy.iconInStore;
            PriceText.text = _boosterDataForBuy.Price.ToString();
            // The BoosterData's name field doubles as the localization tag, and Localize must run
            // after the tag is set for the new text to appear.
            NameText.GetComponent<LocalizeText>().LocalizationTag = boosterData.name;
            NameText.GetComponent<LocalizeText>().Localize();
            boosterDescriptionText.GetComponent<LocalizeText>().LocalizationTag = boosterData.localizeBoosterDescriptionTag;
            boosterDescriptionText.GetComponent<LocalizeText>().Localize();
        }

        public void OnBuyButtonPress()
        {
            // On failure BuyBooster opens the gold store itself, and this dialog stays open behind
            // it.
            if (BoostersStore.Instance.BuyBooster(_boosterDataForBuy))
            {
                OnBought.SafeInvoke();
                FindObjectOfType<BoostersUIView>()?.UpdateBoostersUIViews();
                Dialogs.Close<BoostersStoreUIView>(this);
            }
            
        }
        private void OnEnable()
        {
            // The call is delayed by 0.1 seconds and found by method name, so renaming
            // ChangeChildIndex silently stops the move to the front.
            Invoke("ChangeChildIndex", 0.1f);
        }
        private void ChangeChildIndex()
        {
            transform.SetAsLastSibling();
        }
    }
}
