/*
 * Purchase wrapper contract: initialize with a store key, buy by PurchaseType and SKU, and
 * restore.
 */
using Assets.Scripts.Core.Systems.InApp;

namespace Assets.Scripts.Core.Interfaces.Wrappers
{
    public interface IInAppPurchaseWrapper
    {
        void Initialize(string storeKey);
        void Purchase(PurchaseType type, string SKU);
        void Restore();
    }
}
