using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the platform store: store start-up, product list, purchases and restores,
/// each receipt checked by the receipt validator.
/// </summary>
public class ContentStoreCoordinator : MonoBehaviour
{
	public enum ValidationResult
	{
		Valid,
		Invalid,
		Unknown
	}

	/// <summary>
	/// The product the recharge popup sells; packs and licenses are sold under their own names.
	/// </summary>
	public const string RechargeProductId = "Recharge";

	private static ContentStoreCoordinator sharedCoordinator = null;

	private bool isInitialized = false;
	private bool isStoreInitialized = false;
	private Dictionary<string, ContentProductInfo> productInfoList = new Dictionary<string, ContentProductInfo>();
	private List<ContentStoreRequest> enqueuedRequests = new List<ContentStoreRequest>();
	private ContentStoreReceiptValidator validator = null;
	private ContentStoreReceiptHelper receiptHelper = null;

	#region Events

	public event Action<ContentStoreCoordinator> InitializationCompleted;
	public event Action<ContentStoreCoordinator, string> ErrorRaised;
	public event Action<ContentStoreCoordinator, ContentProductInfo, ValidationResult> PurchaseCompleted;
	public event Action<ContentStoreCoordinator, ContentProductInfo, ValidationResult> RestoreCompleted;
	public event Action<ContentStoreCoordinator> RestoreProcessCompleted;

	#endregion

	#region Properties

	public static ContentStoreCoordinator SharedCoordinator
	{
		get
		{
			if (sharedCoordinator == null)
			{
				sharedCoordinator = SingletonUtilities.GetInstance<ContentStoreCoordinator>("Prefabs/", "ContentStoreCoordinator");
			}

			return sharedCoordinator;
		}
	}

	public static bool IsSharedCoordinatorCreated
	{
		get { return sharedCoordinator != null; }
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	/// <summary>
	/// True once the platform store answered with its products.
	/// </summary>
	public bool IsStoreInitialized
	{
		get { return isStoreInitialized; }
	}

	/// <summary>
	/// Products by product id, as the store listed them.
	/// </summary>
	public Dictionary<string, ContentProductInfo> ProductInfoList
	{
		get { return productInfoList; }
	}

	public bool PurchaseInProgress { get; private set; }

	public ContentStoreRequest CurrentRequest { get; private set; }

	/// <summary>
	/// Requests run one at a time as they come, so none waits here.
	/// </summary>
	public List<ContentStoreRequest> EnqueuedRequests
	{
		get { return enqueuedRequests; }
	}

	private ContentStoreReceiptValidator Validator
	{
		get
		{
			if (validator == null)
			{
				validator = new ContentStoreReceiptValidator();
				validator.ValidationSucceeded += context => FinishValidation(context, ValidationResult.Valid);
				validator.ValidationFailed += (context, code) => FinishValidation(context, receiptHelper.GetValidationFailureResult(code));
				validator.ValidationSignatureFailed += context => FinishValidation(context, ValidationResult.Invalid);
				validator.ValidationConnectionFailed += ReceiptValidationConnectionFailed;
			}

			return validator;
		}
	}

	#endregion

	#region Controller

	/// <summary>
	/// Asks the platform store for the packs, licenses and recharge. An unreachable store leaves
	/// IsStoreInitialized false and the product list empty; the coordinator still reports initialized.
	/// </summary>
	public void Initialize()
	{
		if (isInitialized)
		{
			return;
		}

		isStoreInitialized = StoreService.IsAvailable;
		isInitialized = true;
		if (isStoreInitialized)
		{
			List<string> productIds = new List<string>(Enum.GetNames(typeof(MissionPackSet)));
			productIds.AddRange(Enum.GetNames(typeof(LicenseSet)));
			productIds.Add(RechargeProductId);
			productIds.RemoveAll(productId => productId == "None");
			foreach (string productId in productIds)
			{
				ContentProductInfo product = GetProduct(productId);
				product.FormattedPrice = StoreService.FormattedPrice(productId);
				product.PriceValue = StoreService.Price(productId);
				product.PriceCurrencyCode = StoreService.CurrencyCode;
				product.PriceCurrencySymbol = StoreService.CurrencySymbol;
				productInfoList[productId] = product;
			}
		}

		// Receipts the server could not check on an earlier run are sent again, each on its own;
		// each result reaches the unlock controller.
		receiptHelper = gameObject.AddComponent<ContentStoreReceiptHelper>();
		receiptHelper.ReceiptValidationFinished += (helper, context, result) =>
			ContentUnlockController.MainController.HandleReceiptValidation(GetProduct(context.StoreSku), result);
		receiptHelper.DelayedReceiptsValidationFinished += helper => PurchaseInProgress = false;
		PurchaseInProgress = true;
		receiptHelper.RetryDelayedReceiptsValidation(new ContentStoreReceiptValidator());
		DebugLog.Log("ContentStoreCoordinator.Initialize store available " + isStoreInitialized);

		if (isStoreInitialized)
		{
			EventUtilities.NotifyAction(InitializationCompleted, this);
		}
	}

	/// <summary>
	/// An unpaid purchase raises ErrorRaised; a paid one has its receipt validated and raises
	/// PurchaseCompleted with the validation result.
	/// </summary>
	public void Purchase(ContentProductInfo product)
	{
		PurchaseInProgress = true;
		CurrentRequest = new ContentStoreRequest(ContentStoreRequest.TransactionCategory.Purchase, product);

		if (StoreService.Purchase(product.ProductId))
		{
			ValidateReceipt(CurrentRequest);
			return;
		}

		FinishRequest();
		EventUtilities.NotifyAction(ErrorRaised, this, "Purchase of " + product.ProductId + " failed: the store did not take payment");
	}

	/// <summary>
	/// Each product the store restores is validated and raises RestoreCompleted; RestoreProcessCompleted
	/// follows the last one.
	/// </summary>
	public void RestorePurchases()
	{
		foreach (string productId in StoreService.RestorePurchases())
		{
			CurrentRequest = new ContentStoreRequest(ContentStoreRequest.TransactionCategory.Restore, GetProduct(productId));
			ValidateReceipt(CurrentRequest);
		}

		EventUtilities.NotifyAction(RestoreProcessCompleted, this);
	}

	private ContentProductInfo GetProduct(string productId)
	{
		ContentProductInfo product;
		if (!productInfoList.TryGetValue(productId, out product))
		{
			product = new ContentProductInfo();
			product.ProductId = productId;
		}
		return product;
	}

	#endregion

	#region Receipt validation

	private void ValidateReceipt(ContentStoreRequest request)
	{
		ContentStoreReceiptContext context = new ContentStoreReceiptContext(request.Product.ProductId, string.Empty, string.Empty,
			ContentStoreReceiptContext.GetTransactionCategory(request.Category), ContentStoreReceiptContext.StoreCompany.None);
		Validator.ValidatePurchaseReceipt(context);
	}

	private void ReceiptValidationConnectionFailed(ContentStoreReceiptContext context, string error)
	{
		DebugLog.Log("ContentStoreCoordinator receipt of " + context.StoreSku + " not validated: " + error);
		FinishValidation(context, ValidationResult.Unknown);
	}

	/// <summary>
	/// A receipt the server could not settle is neither valid nor invalid: it is kept to be sent
	/// again on the next start.
	/// </summary>
	private void FinishValidation(ContentStoreReceiptContext context, ValidationResult result)
	{
		if (result == ValidationResult.Unknown)
		{
			receiptHelper.AddDelayedValidationContext(context);
		}

		ContentStoreRequest request = CurrentRequest;
		FinishRequest();

		if (request.Category == ContentStoreRequest.TransactionCategory.Purchase)
		{
			EventUtilities.NotifyAction(PurchaseCompleted, this, request.Product, result);
		}
		else
		{
			EventUtilities.NotifyAction(RestoreCompleted, this, request.Product, result);
		}
	}

	private void FinishRequest()
	{
		CurrentRequest = null;
		PurchaseInProgress = false;
	}

	#endregion
}
