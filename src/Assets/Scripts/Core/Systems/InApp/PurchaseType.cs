/*
 * Purchase kind, ConsumeProduct or PurchaseProduct, passed to IInAppPurchaseWrapper.Purchase.
 */
namespace Assets.Scripts.Core.Systems.InApp
{
    public enum PurchaseType
    {
        ConsumeProduct,
        PurchaseProduct
    }
}
