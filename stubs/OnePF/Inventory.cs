// Stand-in for OnePF.Inventory (OpenIAB billing plugin, not rebuilt): the answer to OpenIAB.queryInventory, a snapshot
// of the products asked for and of the purchases owned at that moment.

using System.Collections.Generic;

namespace OnePF
{
    public class Inventory
    {
        private readonly List<SkuDetails> skus;
        private readonly List<Purchase> purchases;

        internal Inventory(List<SkuDetails> skus, List<Purchase> purchases)
        {
            this.skus = skus;
            this.purchases = purchases;
        }

        public List<Purchase> GetAllPurchases()
        {
            return new List<Purchase>(purchases);
        }

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return new List<SkuDetails>(skus);
        }

        public SkuDetails GetSkuDetails(string sku)
        {
            return skus.Find(s => s.Sku == sku);
        }
    }
}
