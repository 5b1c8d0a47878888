/// <summary>
/// A product as the store lists it: its id and its price in the player's currency.
/// </summary>
public class ContentProductInfo
{
	public string ProductId { get; set; }
	public string FormattedPrice { get; set; }
	public string PriceCurrencyCode { get; set; }
	public string PriceCurrencySymbol { get; set; }
	public float PriceValue { get; set; }
}
