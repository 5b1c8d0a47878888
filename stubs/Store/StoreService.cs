// Stand-in for the platform store (App Store / Google Play billing) behind the game's ContentStoreCoordinator: reached over the device's network, it lists the products the game asks for, takes no payment unless a test pays for a product, restores nothing.
using System.Collections.Generic;
using UnityEngine;

public static class StoreService
{
    private static readonly HashSet<string> paidProducts = new HashSet<string>();

    // The store answers while the device is online.
    public static bool IsAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    // The price the store shows for a product: the same for each.
    public static string FormattedPrice(string productId)
    {
        return "$0.99";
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
