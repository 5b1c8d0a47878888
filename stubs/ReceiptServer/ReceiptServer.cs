// Stand-in for the game's receipt validation server behind ContentStoreReceiptValidator: refuses every receipt unless a test accepted it first.
using System.Collections.Generic;

public static class ReceiptServer
{
    private static readonly HashSet<string> acceptedReceipts = new HashSet<string>();

    // A test's own call: the next receipt of this product is accepted.
    public static void AcceptNextReceipt(string storeSku)
    {
        acceptedReceipts.Add(storeSku);
    }

    // The server's status for a receipt: 0 (ok) when a test accepted it, else 80 (validation error); each acceptance is used once.
    public static int Validate(string storeSku)
    {
        return acceptedReceipts.Remove(storeSku) ? 0 : 80;
    }
}
