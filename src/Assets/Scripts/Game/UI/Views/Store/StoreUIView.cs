/*
 * Store dialog that sets up a money/boosters tab group and a close button that closes it through
 * Dialogs. It fills every child ShopItem from the shared StoreService inventory and starts an
 * OpenIAB purchase for a chosen SKU.
 */
using System.Linq;
using Assets.Scripts.Base.Services.Bigstat;
using Assets.Scripts.Base.Services.UI.View;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using Assets.Scripts.Game.UI.Views.Store.Money;
using Assets.Scripts.Game.UI.ViewModels.Store;
using DevToDev;
using OnePF;
using RaceForNuts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Store
{
    public class StoreUIView : BaseUIView<StoreViewModel>
    {
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private TabGroup tabs;
        [SerializeField]
        private MoneyStore _moneyStore;
        [SerializeField]
        private BoostersStore _boostersStore;

        private GameObject prevObject;
        public int StoreItem { get; private set; }

        private void Awake()
        {
            // Calls OnInitialize directly, without passing a view model.
            OnInitialize();
        }

        protected override void OnDeinitialize()
        {
        }

        protected override void OnInitialize()
        {
            // The tabs are configured only when a boosters store is assigned; index 0 is money and
            // index 1 is boosters, as Show uses them.
            if (_boostersStore != null)
                tabs.SetStates((Component) _moneyStore, (Component) _boostersStore);
            _closeButton.onClick.AddListener(Close);
            // If no inventory has been queried yet, each ShopItem returns early and keeps its
            // authored price text.
            GetComponentsInChildren<ShopItem>().ToList().ForEach(item =>{ item.SetUp(Main.storeService.currentInventory); });
        }

        public void Show(bool boosters)
        {
            tabs.SetTab(boosters ? 1 : 0);
        }

        public void Close()
        {
            Dialogs.Close(this);
        }

        public void Buy(string sku)
        {
            // May swap the SKU for a currency-specific one that is present in the inventory.
            string purchaseId = ShopItem.GetPurchaseId(sku, Main.storeService.currentInventory);
            Debug.Log("Purchase:"+purchaseId);
            OpenIAB.purchaseProduct(purchaseId);
        }
        private void OnDestroy()
        {
            _closeButton.onClick.RemoveAllListeners();
        }
    }
}
