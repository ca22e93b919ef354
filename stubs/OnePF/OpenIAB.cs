// Stand-in for OnePF.OpenIAB (OpenIAB billing plugin, not rebuilt). Billing answers "unpaid": init succeeds, an inventory
// query lists the products asked for (priced from the host's table) with no purchases, and a purchase fails — unless a
// test has called TestMarkNextPurchasePaid, which makes the next purchase succeed. Every answer is raised through
// OpenIABEventManager's events during the call.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace OnePF
{
    public class OpenIAB
    {
        /// <summary>Host/test: price of each product by sku; a sku not listed costs TestDefaultPrice.</summary>
        public static readonly Dictionary<string, decimal> TestPrices = new Dictionary<string, decimal>();

        /// <summary>Host/test: price of a product missing from TestPrices.</summary>
        public static decimal TestDefaultPrice = 0.99m;

        /// <summary>Host/test: the ISO currency code and the sign the prices are given in.</summary>
        public static string TestCurrencyCode = "USD";
        public static string TestCurrencySign = "$";

        /// <summary>The error code purchaseFailedEvent reports for a purchase that was not paid (the user cancelled).</summary>
        public const int NotPaidErrorCode = -1005;

        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly Dictionary<string, Dictionary<string, string>> skuMaps = new Dictionary<string, Dictionary<string, string>>();
        private static readonly List<Purchase> owned = new List<Purchase>();
        private static Options options;
        private static bool nextPurchasePaid;
        private static int orderCounter;

        /// <summary>Test only: the next purchaseProduct is paid and succeeds with a purchase of that sku.</summary>
        public static void TestMarkNextPurchasePaid()
        {
            nextPurchasePaid = true;
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            if (!skuMaps.TryGetValue(storeName, out var map))
            {
                map = new Dictionary<string, string>();
                skuMaps[storeName] = map;
            }
            map[sku] = storeSku;
        }

        public static void init(Options options)
        {
            if (options == null)
            {
                OpenIABEventManager.RaiseBillingNotSupported("No options given");
                return;
            }
            OpenIAB.options = options;
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void unbindService()
        {
            options = null;
        }

        public static void queryInventory(string[] skus)
        {
            if (options == null)
            {
                OpenIABEventManager.RaiseQueryInventoryFailed("Billing service is not set up: call OpenIAB.init first");
                return;
            }
            var details = new List<SkuDetails>();
            foreach (var sku in skus.Distinct())
            {
                details.Add(Describe(sku));
            }
            var purchases = owned.Where(p => skus.Contains(p.Sku)).ToList();
            OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(details, purchases));
        }

        public static void purchaseProduct(string sku)
        {
            var paid = nextPurchasePaid;
            nextPurchasePaid = false;
            if (options == null)
            {
                OpenIABEventManager.RaisePurchaseFailed(3, "Billing service is not set up: call OpenIAB.init first");
                return;
            }
            if (owned.Any(p => p.Sku == sku))
            {
                OpenIABEventManager.RaisePurchaseFailed(7, "Item already owned: " + sku);
                return;
            }
            if (!paid)
            {
                OpenIABEventManager.RaisePurchaseFailed(NotPaidErrorCode, "Purchase of " + sku + " was not paid");
                return;
            }
            orderCounter++;
            var orderId = "TEST." + orderCounter.ToString("D4", CultureInfo.InvariantCulture);
            var json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", orderId },
                { "productId", StoreSku(sku) },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", "token." + orderId }
            }, Json);
            var purchase = new Purchase(sku, orderId, json);
            owned.Add(purchase);
            OpenIABEventManager.RaisePurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (options == null)
            {
                OpenIABEventManager.RaiseConsumePurchaseFailed("Billing service is not set up: call OpenIAB.init first");
                return;
            }
            var index = purchase == null ? -1 : owned.FindIndex(p => p.OrderId == purchase.OrderId);
            if (index < 0)
            {
                OpenIABEventManager.RaiseConsumePurchaseFailed("Item not owned: " + (purchase == null ? "null" : purchase.Sku));
                return;
            }
            owned.RemoveAt(index);
            OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
        }

        internal static void ResetState()
        {
            TestPrices.Clear();
            TestDefaultPrice = 0.99m;
            TestCurrencyCode = "USD";
            TestCurrencySign = "$";
            skuMaps.Clear();
            owned.Clear();
            options = null;
            nextPurchasePaid = false;
            orderCounter = 0;
            OpenIABEventManager.ResetState();
        }

        private static SkuDetails Describe(string sku)
        {
            if (!TestPrices.TryGetValue(sku, out var value))
            {
                value = TestDefaultPrice;
            }
            var price = TestCurrencySign + value.ToString("0.00", CultureInfo.InvariantCulture);
            var json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "productId", StoreSku(sku) },
                { "type", "inapp" },
                { "price", price },
                { "price_amount_micros", (long)(value * 1000000m) },
                { "price_currency_code", TestCurrencyCode }
            }, Json);
            return new SkuDetails(sku, price, value.ToString(CultureInfo.InvariantCulture), TestCurrencyCode, json);
        }

        // The product id in the store that init's options hold a key for (the first one), as mapSku named it.
        private static string StoreSku(string sku)
        {
            foreach (var store in options.storeKeys.Keys)
            {
                if (skuMaps.TryGetValue(store, out var map) && map.TryGetValue(sku, out var storeSku))
                {
                    return storeSku;
                }
            }
            return sku;
        }
    }
}
