/*
 * Runs in-app coin purchases through OpenIAB. Init creates a persistent OpenIABEventManager, maps
 * each SKU in coinsPurchases under the same id for the iOS and Google Play stores, subscribes the
 * handlers and starts the library. When billing is reported as supported, the inventory is
 * queried, kept in currentInventory, and every owned purchase is consumed. A successful purchase
 * is also consumed, and only a successful consume credits gold, saves, records analytics, plays
 * the coin animation and posts the receipt to the game server. Dispose removes the same eight
 * handlers and unbinds the service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Base.Services.Bigstat;
using Assets.Scripts.Game.UI.ViewModels.Store;
using DevToDev;
using Facebook.Unity;
using OnePF;
using RaceForNuts;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.Store
{
    public class StoreService : IDisposable
    {
        /// <summary>
        /// Registered as the Google Play store key in Init's options.
        /// </summary>
        public static readonly string GOOGLE_PUBLIC_KEY = Config.GooglePlayKey;
        /// <summary>
        /// ShopItem.GetPurchaseId reads this to pick currency-specific SKUs; it stays USD unless
        /// the Facebook currency request succeeds.
        /// </summary>
        public static string UserCurrency = "USD";
        /// <summary>
        /// Set only by the billing-supported event; until then UpdateInventory does nothing.
        /// </summary>
        private bool billingSupported;
        /// <summary>
        /// Maps each SKU to the coins it grants. It refers to the same dictionary object as
        /// Config.CoinsPurchases, and its keys are the SKUs that get mapped, queried and credited.
        /// </summary>
        public Dictionary<string, int> coinsPurchases = Config.CoinsPurchases;

        /// <summary>
        /// Null until the first successful inventory query; the store view and shop items read it
        /// for prices and SKU details.
        /// </summary>
        public Inventory currentInventory { get; private set; }

        public StoreService()
        {
            Init();
        }

        public void Init()
        {
            // The manager object is marked DontDestroyOnLoad, so store callbacks keep arriving
            // after scene changes.
            InitIABEventManager();
            foreach (var productId in coinsPurchases.Keys)
            {
                OpenIAB.mapSku(productId, OpenIAB_iOS.STORE, productId);
                OpenIAB.mapSku(productId, OpenIAB_Android.STORE_GOOGLE, productId);
            }
            OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySuccededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;

            Options options = new Options();
            options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, GOOGLE_PUBLIC_KEY);

            OpenIAB.init(options);
            // Fetches the player's Facebook currency later, through YieldUtils.DelayedCall with a
            // delay argument of 3.
            YieldUtils.DelayedCall(UpdateFBCurrency, 3);
        }

        private void UpdateFBCurrency()
        {
            try
            {
                FB.API("me?fields=currency", HttpMethod.GET, result =>
                {
                    try
                    {
                        // Expects a result like {"currency":{"user_currency":"EUR"}}, which sets
                        // EUR. A missing key, a failed cast or an SDK error is swallowed, and the
                        // previous value stays.
                        UserCurrency =
                            (result.ResultDictionary["currency"] as Dictionary<string, object>)["user_currency"].ToString();
                    }
                    catch (Exception){}
                });
            }
            catch (Exception)
            {
            }
        }
       

        private static void InitIABEventManager()
        {
            var go = new GameObject("OpenIABEventManager");
            OpenIABEventManager component = go.AddComponent<OpenIABEventManager>();
            UnityEngine.Object.DontDestroyOnLoad(component.gameObject);
        }

        public void Dispose()
        {
            OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySuccededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailedEvent;

            OpenIAB.unbindService();
        }

        public void UpdateInventory()
        {
            // OnBillingSupportedEvent calls this again once billing support is confirmed.
            if(!billingSupported)
                return;
            try
            {
                OpenIAB.queryInventory(coinsPurchases.Keys.ToArray());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void OnBillingSupportedEvent()
        {
            billingSupported = true;
            UpdateInventory();
        }

        private void OnBillingNotSupportedEvent(string obj)
        {
            Debug.LogError("Billing not supported");
        }

        private void OnQueryInventorySuccededEvent(Inventory obj)
        {
            currentInventory = obj;
            // Consuming every owned purchase sends purchases left from earlier sessions through
            // OnConsumeSucceededEvent, where the coins are credited.
            obj.GetAllPurchases().ForEach(OpenIAB.consumeProduct);
            Debug.Log("GetAllAvailableSkus:" + string.Join("\n", obj.GetAllAvailableSkus().Select(s=>s.Json).ToArray()));
        }

        private void OnQueryInventoryFailedEvent(string obj)
        {
            Debug.LogError("Query Inventory Failed " + obj);
        }

        private void OnPurchaseSucceededEvent(Purchase obj)
        {
            Debug.LogError("OnPurchaseSucceededEvent:" + obj.Sku);
            // Gold is not added here; it waits for the consume callback.
            OpenIAB.consumeProduct(obj);
            if (currentInventory != null)
            {
                // First throws if the inventory lacks this SKU, and float.Parse reads PriceValue
                // using the current culture. With no inventory, the payment is not reported.
                var skuDetails = currentInventory.GetAllAvailableSkus().First(s=>s.Sku == obj.Sku);
                Analytics.RealPayment(obj.OrderId, float.Parse(skuDetails.PriceValue), skuDetails.Sku, skuDetails.CurrencyCode);
            }
        }

        private void OnPurchaseFailedEvent(int arg1, string arg2)
        {
            Debug.LogError("OnPurchaseFailedEvent:" + arg1 + ":" + arg2);
        }

        private void OnConsumeSucceededEvent(Purchase purchase)
        {
            Debug.LogError("OnConsumeSucceededEvent:" + purchase.Sku);
            // For a SKU coins_100, the event name is BUY/PURCHASE_COINS_100_SUCCED.
            BigStat.SendEvent(string.Format("BUY/PURCHASE_{0}_SUCCED", purchase.Sku.ToUpper()));
            // The server post runs as a coroutine, and this method does not wait for it.
            YieldUtils.Run(SendPurchase(purchase));
            var sku = purchase.Sku;
            // Only SKUs that are keys of coinsPurchases credit gold; any other SKU is consumed and
            // reported but grants nothing.
            if (coinsPurchases.ContainsKey(sku))
            {
                var coins = coinsPurchases[sku];
                DataBase.instance.ResourcesData.Gold.Value += coins;
                // Saves right after the gold is added, so the credit persists.
                PersistentStorage.Save();
                Analytics.CurrencyAccrual(coins, "Coins", AccrualType.Purchased);
                var dialog = GameObject.FindObjectOfType<DialogsLayer>();
                // The coin animation starts at the mouse position and is parented to the
                // DialogsLayer when one exists, otherwise to null.
                GlobalRequest.Request(new AniamateCoinsEarn()
                {
                    amount = coins,
                    from = Input.mousePosition, 
                    effectParent = dialog == null ? null : dialog.gameObject,
                    bulkSize = 1000
                });
            }
        }

        private IEnumerator SendPurchase(Purchase purchase)
        {
            string fb_id = PersistentStorage.data.FaceBookId;
            string device_id = SystemInfo.deviceUniqueIdentifier;
            // Identifies the player by Facebook id when one is stored, otherwise by device id,
            // giving for example payments.php?device_id=abc&data=<escaped receipt JSON>.
            string id = string.IsNullOrEmpty(fb_id) ? "device_id=" + device_id : "fb_id=" + fb_id;
            var w = new WWW(Config.ServerApiUrl+ "payments.php?"+ id+"&data="+  WWW.EscapeURL(purchase.OriginalJson));
            // Yields until the request finishes; the response is never read.
            yield return w;
        }

        private void OnConsumeFailedEvent(string obj)
        {
            Debug.LogError("OnConsumeFailedEvent:" + obj);
            // The failure message itself, uppercased, becomes part of the event name.
            BigStat.SendEvent(string.Format("BUY/PURCHASE_{0}_FAILED", obj.ToUpper()));

        }

    }
}
