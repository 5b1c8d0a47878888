/// <summary>
/// One store transaction: a purchase or a restore of a product.
/// </summary>
public class ContentStoreRequest
{
	public enum TransactionCategory
	{
		None,
		Purchase,
		Restore
	}

	public ContentStoreRequest(TransactionCategory category, ContentProductInfo product)
	{
		Category = category;
		Product = product;
	}

	public TransactionCategory Category { get; private set; }
	public ContentProductInfo Product { get; private set; }
}
