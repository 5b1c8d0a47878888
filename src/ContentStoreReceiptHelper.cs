/*
 * Keeps a saved list of receipts whose validation is still pending and replays them one at a time
 * through a ContentStoreReceiptValidator. The list is stored as a JSON array under the PlayerPrefs
 * key "validation" and is loaded the first time DelayedValidationContexts is read.
 * RetryDelayedReceiptsValidation copies the list into a queue and sends each context to the
 * validator after subscribing to its four outcome events. Whichever event fires unsubscribes, maps
 * the outcome to a ValidationResult, drops the context unless the result is Unknown, raises
 * ReceiptValidationFinished and moves on to the next. When the queue is empty, a save is scheduled
 * and DelayedReceiptsValidationFinished is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Utility;

using UnityEngine;

// <summary>
// Receipt validation helper class to manage content store delayed receipt validation calls
// </summary>
public class ContentStoreReceiptHelper : MonoBehaviour
{
    /// <summary>
    /// Maps validator error codes to outcomes. Unknown keeps the receipt for a later retry, while
    /// Valid or Invalid settles it. For example, PurchaseAlreadyProcessed counts as Valid and
    /// InvalidJson counts as Invalid.
    /// </summary>
    private Dictionary<ContentStoreReceiptValidator.ValidationErrorCode,
                    ContentStoreCoordinator.ValidationResult> validationResults;

    /// <summary>
    /// Stays null until DelayedValidationContexts is first read; it is then filled from saved data.
    /// </summary>
    private List<ContentStoreReceiptContext> delayedValidationContexts;
    /// <summary>
    /// Snapshot of the list, taken when a retry starts, so contexts removed from the list during
    /// the pass do not change the queue.
    /// </summary>
    private Queue<ContentStoreReceiptContext> validationContextQueue;
    /// <summary>
    /// Set by RetryDelayedReceiptsValidation. While it is non-null, IsValidating is true and
    /// further retry calls return without doing anything.
    /// </summary>
    private ContentStoreReceiptValidator validator;

    private Dictionary<ContentStoreReceiptValidator.ValidationErrorCode,
                    ContentStoreCoordinator.ValidationResult> ValidationResults
    {
        get
        {
            if (validationResults == null)
            {
                validationResults = new Dictionary<ContentStoreReceiptValidator.ValidationErrorCode,
                                    ContentStoreCoordinator.ValidationResult>();
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.None] = ContentStoreCoordinator.ValidationResult.Unknown;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.ServiceUnavailable] = ContentStoreCoordinator.ValidationResult.Unknown;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.InvalidJson] = ContentStoreCoordinator.ValidationResult.Invalid;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.MissingField] = ContentStoreCoordinator.ValidationResult.Invalid;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.PurchaseAlreadyProcessed] = ContentStoreCoordinator.ValidationResult.Valid;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.ServerError] = ContentStoreCoordinator.ValidationResult.Unknown;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.InvalidReceipt] = ContentStoreCoordinator.ValidationResult.Invalid;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.RestoreMissingPurchase] = ContentStoreCoordinator.ValidationResult.Valid;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.RestoreAlreadyProcessed] = ContentStoreCoordinator.ValidationResult.Valid;
                validationResults[ContentStoreReceiptValidator.ValidationErrorCode.InvalidRequest] = ContentStoreCoordinator.ValidationResult.Invalid;
            }

            return validationResults;
        }
    }

    public List<ContentStoreReceiptContext> DelayedValidationContexts
    {
        get
        {
            // Every later read returns the same list instance, so anything added to or removed
            // from it is what the next save writes.
            return delayedValidationContexts ?? (delayedValidationContexts = LoadDelayedValidationContexts());
        }
    }

    private bool IsValidating
    {
        get
        {
            return validator != null;
        }
    }

    public event Action<ContentStoreReceiptHelper> DelayedReceiptsValidationFinished;
    public event Action<ContentStoreReceiptHelper,
                        ContentStoreReceiptContext,
                        ContentStoreCoordinator.ValidationResult> ReceiptValidationFinished;

    /// <summary>
    /// Codes listed in ValidationResults map as shown there. For a code that is not listed,
    /// TryGetValue overwrites the preset with the enum's default value.
    /// </summary>
    public ContentStoreCoordinator.ValidationResult GetValidationFailureResult(
            ContentStoreReceiptValidator.ValidationErrorCode errorCode)
    {
        ContentStoreCoordinator.ValidationResult result = ContentStoreCoordinator.ValidationResult.Unknown;
        ValidationResults.TryGetValue(errorCode, out result);
        return result;
    }

    /// <summary>
    /// A null context is ignored. Duplicates are not checked, so adding the same context twice
    /// stores it twice. The write to storage is deferred by SaveDelayedValidationContexts.
    /// </summary>
    public void AddDelayedValidationContext(ContentStoreReceiptContext context)
    {
        if (context == null)
        {
            return;
        }

        DebugLog.Log(name + ".AddDelayedValidationContext - " + context.StoreSku);
        DelayedValidationContexts.Add(context);
        SaveDelayedValidationContexts();
    }

    private List<ContentStoreReceiptContext> LoadDelayedValidationContexts()
    {
        DebugLog.Log(name + ".LoadDelayedValidationContexts");
        string delayedValidationContextsString = PlayerPrefsUtilities.GetString("validation", string.Empty);
        // An empty stored string gives an empty list.
        return GetContextsFromString(delayedValidationContextsString);
    }

    /// <summary>
    /// Stored text that is not a JSON array gives an empty list, and array entries that GetContext
    /// rejects are skipped.
    /// </summary>
    private List<ContentStoreReceiptContext> GetContextsFromString(string delayedValidationContextsString)
    {
        List<ContentStoreReceiptContext> contexts = new List<ContentStoreReceiptContext>();
        if (string.IsNullOrEmpty(delayedValidationContextsString))
        {
            return contexts;
        }

        JSONObject contextsJson = new JSONObject(delayedValidationContextsString);
        if (contextsJson.IsArray)
        {
            foreach (JSONObject contextJson in contextsJson.list)
            {
                ContentStoreReceiptContext context = GetContext(contextJson);
                if (context == null)
                {
                    continue;
                }
                contexts.Add(context);
            }
        }
        return contexts;
    }

    /// <summary>
    /// All seven fields must be present, including payload and signature. Category and company are
    /// stored as enum names, and Enum.Parse throws if a name is not a member of the enum.
    /// </summary>
    private ContentStoreReceiptContext GetContext(JSONObject contextJson)
    {
        JSONObject storeSkuJson, orderIdJson, dataJson, categoryJson, companyJson, payloadJson, signatureJson;
        if (contextJson == null ||
            (storeSkuJson = contextJson.GetField("storeSku")) == null ||
            (orderIdJson = contextJson.GetField("orderId")) == null ||
            (dataJson = contextJson.GetField("data")) == null ||
            (categoryJson = contextJson.GetField("category")) == null ||
            (companyJson = contextJson.GetField("company")) == null ||
            (payloadJson = contextJson.GetField("payload")) == null ||
            (signatureJson = contextJson.GetField("signature")) == null)
        {
            return null;
        }

        ContentStoreReceiptContext.TransactionCategory category =
                (ContentStoreReceiptContext.TransactionCategory)Enum.Parse(typeof(ContentStoreReceiptContext.TransactionCategory), categoryJson.str);
        ContentStoreReceiptContext.StoreCompany company =
                (ContentStoreReceiptContext.StoreCompany)Enum.Parse(typeof(ContentStoreReceiptContext.StoreCompany), companyJson.str);
        ContentStoreReceiptContext context = new ContentStoreReceiptContext(storeSkuJson.str,
                orderIdJson.str,
                dataJson.str,
                category,
                company,
                payloadJson.str,
                signatureJson.str);
        return context;
    }

    /// <summary>
    /// Debounces writes: each call cancels the pending save and schedules a new one 0.3 seconds
    /// later, so several adds and removes within that window produce a single write. Invoke finds
    /// the method by this exact name string.
    /// </summary>
    private void SaveDelayedValidationContexts()
    {
        CancelInvoke("HandleSaveDelayedValidationContexts");
        Invoke("HandleSaveDelayedValidationContexts", 0.3f);
    }

    /// <summary>
    /// Serializes the whole current list and overwrites the previous stored value.
    /// </summary>
    public void HandleSaveDelayedValidationContexts()
    {
        DebugLog.Log(name + ".SaveDelayedValidationContexts");
        string delayedValidationContextsString = GetDelayedValidationContextsString();
        PlayerPrefsUtilities.SetString("validation", delayedValidationContextsString);
    }

    private string GetDelayedValidationContextsString()
    {
        // The array is sized from the list's count at the moment of the save.
        JSONObject[] contextsJson = new JSONObject[DelayedValidationContexts.Count];
        for (int i = 0; i < contextsJson.Length; i++)
        {
            ContentStoreReceiptContext context = DelayedValidationContexts[i];
            contextsJson[i] = GetReceiptValidationContextJson(context);
        }
        JSONObject contextsJsonObject = new JSONObject(contextsJson);
        return contextsJsonObject.Print();
    }

    private JSONObject GetReceiptValidationContextJson(ContentStoreReceiptContext context)
    {
        // A null context becomes a null entry in the saved array.
        if (context == null)
        {
            return null;
        }

        JSONObject contextJson = new JSONObject();
        contextJson.AddField("storeSku", context.StoreSku);
        contextJson.AddField("orderId", context.OrderId);
        contextJson.AddField("data", context.Data);
        contextJson.AddField("category", context.Category.ToString());
        contextJson.AddField("company", context.Company.ToString());
        contextJson.AddField("payload", context.DeveloperPayload);
        contextJson.AddField("signature", context.Signature);
        return contextJson;
    }

    /// <summary>
    /// Removes only the first entry that is the same instance, because the class does not override
    /// Equals. A context that is not in the list is left alone, but a save is still scheduled.
    /// </summary>
    public void RemoveDelayedValidationContext(ContentStoreReceiptContext context)
    {
        DelayedValidationContexts.Remove(context);
        SaveDelayedValidationContexts();
    }

    /// <summary>
    /// Ignored while a pass is running. Because the queue is a copy, removals made by
    /// FinishValidation do not disturb it.
    /// </summary>
    public void RetryDelayedReceiptsValidation(ContentStoreReceiptValidator validator)
    {
        if (IsValidating)
        {
            return;
        }

        this.validator = validator;
        validationContextQueue = new Queue<ContentStoreReceiptContext>(DelayedValidationContexts);
        DequeueValidationContextIfNeeded();
    }

    /// <summary>
    /// The finish check has to run first, because Queue.Dequeue throws on an empty queue.
    /// </summary>
    private void DequeueValidationContextIfNeeded()
    {
        if (DidFinishValidatingContexts())
        {
            return;
        }
        ContentStoreReceiptContext context = validationContextQueue.Dequeue();
        ValidateContext(context);
    }

    private bool DidFinishValidatingContexts()
    {
        // Also true when there is no validator or no queue. In every finishing case a save is
        // scheduled and the finished event fires, so retrying with an empty list reports
        // completion at once.
        bool didFinishValidatingContexts = !IsValidating || validationContextQueue == null || validationContextQueue.Count <= 0;
        if (didFinishValidatingContexts)
        {
            SaveDelayedValidationContexts();
            EventUtilities.NotifyAction(DelayedReceiptsValidationFinished, this);
        }
        return didFinishValidatingContexts;
    }

    private void ValidateContext(ContentStoreReceiptContext context)
    {
        if (!IsValidating || context == null)
        {
            return;
        }

        DebugLog.Log(name + ".ValidateContext delayed - " + context.StoreSku);
        // Subscribes before calling the validator so that a result raised during
        // ValidatePurchaseReceipt is still caught.
        BeginListeningToValidatorEvents();
        validator.ValidatePurchaseReceipt(context);
    }

    /// <summary>
    /// Handlers are attached for each context and removed by whichever handler fires. This keeps a
    /// single set attached at a time; attaching twice would deliver every outcome twice.
    /// </summary>
    private void BeginListeningToValidatorEvents()
    {
        if (validator == null)
        {
            return;
        }

        validator.ValidationConnectionFailed += DelayedReceiptValidationConnectionFailed;
        validator.ValidationSignatureFailed += DelayedReceiptValidationSignatureFailed;
        validator.ValidationFailed += DelayedReceiptValidationFailed;
        validator.ValidationSucceeded += DelayedReceiptValidationSucceeded;
    }

    /// <summary>
    /// A connection failure counts as Unknown, so the receipt stays in the list for a later retry.
    /// </summary>
    public void DelayedReceiptValidationConnectionFailed(ContentStoreReceiptContext context,
            string error)
    {
        DebugLog.Log(name + ".DelayedReceiptValidationConnectionFailed - " + error);
        EndListeningToValidatorEvents();
        FinishValidation(context, ContentStoreCoordinator.ValidationResult.Unknown);
    }

    /// <summary>
    /// A signature failure counts as Invalid, so the receipt is dropped from the list.
    /// </summary>
    public void DelayedReceiptValidationSignatureFailed(ContentStoreReceiptContext context)
    {
        DebugLog.Log(name + ".DelayedReceiptValidationSignatureFailed");
        EndListeningToValidatorEvents();
        FinishValidation(context, ContentStoreCoordinator.ValidationResult.Invalid);
    }

    public void DelayedReceiptValidationFailed(ContentStoreReceiptContext context,
            ContentStoreReceiptValidator.ValidationErrorCode errorCode)
    {
        DebugLog.Log(name + ".DelayedReceiptValidationFailed - " + errorCode);
        EndListeningToValidatorEvents();
        // The validator's error code decides the outcome through the ValidationResults table.
        FinishValidation(context, GetValidationFailureResult(errorCode));
    }

    public void DelayedReceiptValidationSucceeded(ContentStoreReceiptContext context)
    {
        DebugLog.Log(name + ".DelayedReceiptValidationSucceeded");
        EndListeningToValidatorEvents();
        FinishValidation(context, ContentStoreCoordinator.ValidationResult.Valid);
    }

    private void EndListeningToValidatorEvents()
    {
        if (validator == null)
        {
            return;
        }

        validator.ValidationConnectionFailed -= DelayedReceiptValidationConnectionFailed;
        validator.ValidationSignatureFailed -= DelayedReceiptValidationSignatureFailed;
        validator.ValidationFailed -= DelayedReceiptValidationFailed;
        validator.ValidationSucceeded -= DelayedReceiptValidationSucceeded;
    }

    /// <summary>
    /// The context is removed before listeners are notified, so they see the updated list; only
    /// then is the next context dequeued. If the validator reports results synchronously, this
    /// chain recurses through the whole queue.
    /// </summary>
    private void FinishValidation(ContentStoreReceiptContext context, ContentStoreCoordinator.ValidationResult result)
    {
        RemoveContextIfNeeded(context, result);
        EventUtilities.NotifyAction(ReceiptValidationFinished, this, context, result);
        DequeueValidationContextIfNeeded();
    }

    private void RemoveContextIfNeeded(ContentStoreReceiptContext context, ContentStoreCoordinator.ValidationResult result)
    {
        // Only Unknown keeps the context. Valid and Invalid both remove it.
        if (result != ContentStoreCoordinator.ValidationResult.Unknown)
        {
            RemoveDelayedValidationContext(context);
        }
    }
}
