// Stand-in for OnePF.SkuDetails (OpenIAB billing plugin, not rebuilt): the store's description of one product.

namespace OnePF
{
    public class SkuDetails
    {
        public string Sku { get; private set; }
        public string Price { get; private set; }
        public string PriceValue { get; private set; }
        public string CurrencyCode { get; private set; }
        public string Json { get; private set; }

        internal SkuDetails(string sku, string price, string priceValue, string currencyCode, string json)
        {
            Sku = sku;
            Price = price;
            PriceValue = priceValue;
            CurrencyCode = currencyCode;
            Json = json;
        }
    }
}
