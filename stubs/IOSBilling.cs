// Stand-in for the iOS native billing plug-in: an always unpaid StoreKit that answers on a later frame; popups print.
using System;
using System.Collections.Generic;
using UnityEngine;

// The same lazily made, kept singleton as the Android plug-in's.
public abstract class ISN_Singleton<T> : SA_Singleton<T> where T : MonoBehaviour, new()
{
}

public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed
}

public class ISN_Error
{
    public ISN_Error(int code, string description)
    {
        Code = code;
        Description = description;
    }

    public int Code { get; private set; }
    public string Description { get; private set; }
}

public class ISN_Result
{
    public ISN_Result(ISN_Error error)
    {
        Error = error;
    }

    // Null when it succeeded.
    public ISN_Error Error { get; private set; }

    public bool IsSucceeded
    {
        get { return Error == null; }
    }
}

public class IOSStoreKitResult
{
    public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state)
    {
        ProductIdentifier = productIdentifier;
        State = state;
    }

    public string ProductIdentifier { get; private set; }
    public InAppPurchaseState State { get; private set; }
}

public class IOSStoreKitVerificationResponse
{
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<ISN_Result> OnRestoreComplete;
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;

    private List<string> productIds = new List<string>();
    private List<string> products = new List<string>();

    // The ids the store knows, filled by a successful init.
    public List<string> Products
    {
        get { return products; }
    }

    public void AddProductId(string productId)
    {
        if (!productIds.Contains(productId))
        {
            productIds.Add(productId);
        }
    }

    public void LoadStore()
    {
        Answer(() =>
        {
            products = new List<string>(productIds);
            OnStoreKitInitComplete?.Invoke(new ISN_Result(null));
        });
    }

    // Nothing can be paid for here: every purchase fails.
    public void BuyProduct(string productId)
    {
        Answer(() => OnTransactionComplete?.Invoke(new IOSStoreKitResult(productId, InAppPurchaseState.Failed)));
    }

    // Nothing was ever bought, so the restore succeeds without any transaction.
    public void RestorePurchases()
    {
        Answer(() => OnRestoreComplete?.Invoke(new ISN_Result(null)));
    }
}

public static class IOSNativePopUpManager
{
    // Popups only print, so none stays open.
    public static void dismissCurrentAlert()
    {
    }

    public static void showMessage(string title, string message)
    {
        Console.WriteLine("Popup: " + title + ": " + message);
    }
}
