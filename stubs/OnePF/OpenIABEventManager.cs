// Stand-in for OnePF.OpenIABEventManager (OpenIAB billing plugin, not rebuilt): the component whose static events
// report the billing answers. OpenIAB raises them at once, during the call that asks.

using System;
using UnityEngine;

namespace OnePF
{
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void RaiseBillingSupported()
        {
            Deliver(() => billingSupportedEvent?.Invoke());
        }

        internal static void RaiseBillingNotSupported(string error)
        {
            Deliver(() => billingNotSupportedEvent?.Invoke(error));
        }

        internal static void RaiseQueryInventorySucceeded(Inventory inventory)
        {
            Deliver(() => queryInventorySucceededEvent?.Invoke(inventory));
        }

        internal static void RaiseQueryInventoryFailed(string error)
        {
            Deliver(() => queryInventoryFailedEvent?.Invoke(error));
        }

        internal static void RaisePurchaseSucceeded(Purchase purchase)
        {
            Deliver(() => purchaseSucceededEvent?.Invoke(purchase));
        }

        internal static void RaisePurchaseFailed(int errorCode, string error)
        {
            Deliver(() => purchaseFailedEvent?.Invoke(errorCode, error));
        }

        internal static void RaiseConsumePurchaseSucceeded(Purchase purchase)
        {
            Deliver(() => consumePurchaseSucceededEvent?.Invoke(purchase));
        }

        internal static void RaiseConsumePurchaseFailed(string error)
        {
            Deliver(() => consumePurchaseFailedEvent?.Invoke(error));
        }

        // As on a device, where the answers arrive as engine messages, an exception a handler throws is reported by the
        // engine rather than thrown into the call that asked.
        private static void Deliver(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        internal static void ResetState()
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        }
    }
}
