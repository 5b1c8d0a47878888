/*
 * Holds a serialized product id and looks up its store info in the shared coordinator's
 * ProductInfoList. The lookup is retried on each access until the store is initialized and returns
 * a non-null result, which is then cached.
 */
using System;
using UnityEngine;

[Serializable]
public class ContentProductEntry
{

    [SerializeField]
    string productId;
    public string ProductId { get { return productId; } }

    private ContentProductInfo info;
    public ContentProductInfo Info
    {
        get
        {
            if (info == null && ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized)
            {
                info = ContentStoreCoordinator.SharedCoordinator.ProductInfoList[ProductId];
            }
            return info;
        }
    }
}
