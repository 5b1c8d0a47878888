using System;

/// <summary>
/// Sends store receipts to the game's receipt validation server. That server is not reachable, so
/// every validation ends in ValidationConnectionFailed.
/// </summary>
public class ContentStoreReceiptValidator
{
	public enum ValidationErrorCode
	{
		None,
		ServiceUnavailable,
		InvalidJson,
		MissingField,
		PurchaseAlreadyProcessed,
		ServerError,
		InvalidReceipt,
		RestoreMissingPurchase,
		RestoreAlreadyProcessed,
		InvalidRequest
	}

	public event Action<ContentStoreReceiptContext> ValidationSucceeded;
	public event Action<ContentStoreReceiptContext> ValidationSignatureFailed;
	public event Action<ContentStoreReceiptContext, ValidationErrorCode> ValidationFailed;
	public event Action<ContentStoreReceiptContext, string> ValidationConnectionFailed;

	public void ValidatePurchaseReceipt(ContentStoreReceiptContext context)
	{
		EventUtilities.NotifyAction(ValidationConnectionFailed, context, "Receipt validation server unreachable");
	}
}
