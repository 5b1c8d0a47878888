/*
 * Holds one store receipt as a mutable object (sku, order id, raw data, category, store and an
 * optional payload and signature). It also converts ContentStoreRequest's transaction category
 * into this class's own category enum through a static lookup table that is built on first use.
 */
using System.Collections.Generic;

public class ContentStoreReceiptContext
{
    public enum StoreCompany
    {
        None,
        Apple,
        Google
    }

    public enum TransactionCategory
    {
        None,
        Purchase,
        Restore
    }

    /// <summary>
    /// Backing field for Categories. It stays null until the first call to GetTransactionCategory
    /// and is then shared by every instance.
    /// </summary>
    private static Dictionary<ContentStoreRequest.TransactionCategory, TransactionCategory> categories;

    /// <summary>
    /// developerPayload and signature are null when the caller leaves them out.
    /// </summary>
    public ContentStoreReceiptContext(string storeSku, string orderId, string data,
            TransactionCategory category, StoreCompany company, string developerPayload = null, string signature = null)
    {
        StoreSku = storeSku;
        OrderId = orderId;
        Data = data;
        Category = category;
        Company = company;
        DeveloperPayload = developerPayload;
        Signature = signature;
    }    
    
    public string StoreSku { get; set; }
    public string OrderId { get; set; }
    public string Data { get; set; }
    public TransactionCategory Category { get; set; }
    public StoreCompany Company { get; set; }
    public string DeveloperPayload { get; set; }
    public string Signature { get; set; }

    private static Dictionary<ContentStoreRequest.TransactionCategory, TransactionCategory> Categories
    {
        get
        {
            if (categories == null)
            {
                categories = new Dictionary<ContentStoreRequest.TransactionCategory, TransactionCategory>();
                categories[ContentStoreRequest.TransactionCategory.None] = TransactionCategory.None;
                categories[ContentStoreRequest.TransactionCategory.Purchase] = TransactionCategory.Purchase;
                categories[ContentStoreRequest.TransactionCategory.Restore] = TransactionCategory.Restore;
            }

            return categories;
        }
    }

    /// <summary>
    /// None returns before the table is touched. A request category that is not in the table also
    /// gives None, because TryGetValue writes the enum's default, which is None (the first member,
    /// value 0).
    /// </summary>
    public static TransactionCategory GetTransactionCategory(ContentStoreRequest.TransactionCategory transaction)
    {
        if (transaction == ContentStoreRequest.TransactionCategory.None)
        {
            return TransactionCategory.None;
        }

        TransactionCategory category = TransactionCategory.None;
        Categories.TryGetValue(transaction, out category);
        return category;
    }
}
