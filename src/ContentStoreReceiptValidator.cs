/*
 * Settles a receipt in three ways. With no internet it raises ValidationConnectionFailed with a
 * message. If ReceiptServer.Validate returns Ok for the store SKU it raises ValidationSucceeded.
 * Any other status raises ValidationFailed with InvalidReceipt. ValidationSignatureFailed is never
 * raised by this class.
 */
using System;

/// <summary>
/// Sends store receipts to the game's receipt validation server and raises the event that matches
/// its answer; offline, ValidationConnectionFailed.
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
		if (!ConnectionUtilities.IsInternetReachable())
		{
			EventUtilities.NotifyAction(ValidationConnectionFailed, context, "Receipt validation server unreachable");
		}
		else if ((ContentStoreReceiptResponse.StatusCode)ReceiptServer.Validate(context.StoreSku) == ContentStoreReceiptResponse.StatusCode.Ok)
		{
			EventUtilities.NotifyAction(ValidationSucceeded, context);
		}
		else
		{
			EventUtilities.NotifyAction(ValidationFailed, context, ValidationErrorCode.InvalidReceipt);
		}
	}
}
