/*
 * Store entry that shows the store's price for its SKU id, choosing a currency-specific SKU when
 * one is available.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.Views.Store;
using DevToDev;
using OnePF;
using RaceForNuts;
using TMPro;
using UnityEngine.UI;


public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Maps ISO currency codes to currency symbols.
    /// </summary>
    public static Dictionary<string, string> signs = new Dictionary<string, string>()
    {
        {"RUB", "₽"},
        {"USD", "$"},
        {"EUR", "€"},
    };

    public string          id;

    public TextMeshProUGUI Value;
    public TextMeshProUGUI Price;

    /// <summary>
    /// For example, when UserCurrency is EUR and a map entry turns coins_1 into coins_1_eur that
    /// the inventory knows, this returns coins_1_eur; otherwise it returns the given SKU. Errors,
    /// such as a null inventory, are logged and also return the given SKU.
    /// </summary>
    public static string GetPurchaseId(string sku, Inventory inventory)
    {
        string result = sku;
        try
        {
            string userCurrency = StoreService.UserCurrency;
            if (Config.CoinsPurchasesMap.ContainsKey(userCurrency))
            {
                var currencys = Config.CoinsPurchasesMap[userCurrency];
                if (currencys.ContainsKey(result) && inventory.GetSkuDetails(currencys[result]) != null)
                {
                    result = currencys[result];
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return result;
    }

    public void SetUp(Inventory inventory)
    {
        // Without an inventory or SKU details, the price text keeps its previous value.
        if(inventory == null)
            return;
        SkuDetails skuDetails = inventory.GetSkuDetails(GetPurchaseId(id, inventory));
        if(skuDetails == null)
            return;

        string sign;
        if (!signs.TryGetValue(skuDetails.CurrencyCode.ToUpper(), out sign))
        {
            sign = skuDetails.CurrencyCode;
        }


        // Uses the store's formatted price string as it is.
        Price.text = skuDetails.Price;
    }

    string FormatPrice(string price)
    {
        return price;
    }
}
