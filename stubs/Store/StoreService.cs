// Stand-in for the platform store (App Store / Google Play billing) behind the game's ContentStoreCoordinator: reached over the device's network, it lists the products the game asks for, takes no payment unless a test pays for a product, restores nothing.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class StoreService
{
    private static readonly HashSet<string> paidProducts = new HashSet<string>();

    // The catalog's prices in dollars: a pack 4.99, the bundle of both 6.99, anything else 0.99.
    private static readonly Dictionary<string, float> prices = new Dictionary<string, float> { { "SanFrancisco", 4.99f }, { "Thailand", 4.99f }, { "Bundle", 6.99f } };

    public const string CurrencyCode = "USD";
    public const string CurrencySymbol = "$";

    // The store answers while the device is online.
    public static bool IsAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public static float Price(string productId)
    {
        float price;
        return prices.TryGetValue(productId, out price) ? price : 0.99f;
    }

    public static string FormattedPrice(string productId)
    {
        return CurrencySymbol + Price(productId).ToString("0.00", CultureInfo.InvariantCulture);
    }

    // A test's own call: the next purchase of this product is paid.
    public static void PayNextPurchase(string productId)
    {
        paidProducts.Add(productId);
    }

    // True only when a test paid for the product first; each payment is used once.
    public static bool Purchase(string productId)
    {
        return paidProducts.Remove(productId);
    }

    // Product ids of earlier purchases: none.
    public static string[] RestorePurchases()
    {
        return new string[0];
    }
}
