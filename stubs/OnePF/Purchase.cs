// Stand-in for OnePF.Purchase (OpenIAB billing plugin, not rebuilt): one bought, not yet consumed product.

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; private set; }
        public string OrderId { get; private set; }
        public string OriginalJson { get; private set; }

        internal Purchase(string sku, string orderId, string originalJson)
        {
            Sku = sku;
            OrderId = orderId;
            OriginalJson = originalJson;
        }
    }
}
