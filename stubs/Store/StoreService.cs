// Stand-in for the platform store (App Store / Google Play billing) behind the game's ContentStoreCoordinator: unreachable, takes no payment unless a test pays for a product, restores nothing.
using System.Collections.Generic;

public static class StoreService
{
    private static readonly HashSet<string> paidProducts = new HashSet<string>();

    // The store is not reachable: it lists no products.
    public static bool IsAvailable
    {
        get { return false; }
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
