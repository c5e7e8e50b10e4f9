using UnityEngine;

/// <summary>
/// In-app purchases: asks the store and, when it answers paid, delivers the product.
/// </summary>
public class PayManager : MonoBehaviour
{
    const string LevelTipsProduct = "tips_level";

    /// <summary>The product that buys every tip of one level.</summary>
    public static string GetProductName(int level)
    {
        return LevelTipsProduct + level;
    }

    public void Buyproduct(string productName)
    {
        Store.Purchase(productName, OnPurchase);
    }

    private void OnPurchase(string product, bool paid)
    {
        GameManager gm = GameManager.GetInstance();
        int level;
        if (!paid)
        {
            gm.Failed();
        }
        else if (product == "remove_ad")
        {
            gm.RestoreAds();
        }
        else if (product == "all_tips2")
        {
            PlayerPrefs.SetInt("allTip", 1);
            gm.Buyhelp();
        }
        else if (product.StartsWith(LevelTipsProduct) && int.TryParse(product.Substring(LevelTipsProduct.Length), out level))
        {
            PlayerPrefs.SetInt("allTips" + level, 1);
            gm.Buyhelp();
        }
        else
        {
            gm.Failed(); // not a product of this game
        }
    }
}
