// Stand-in for the Android native billing plug-in: an always unpaid store that answers on a later frame; popups print.
using System;
using System.Collections.Generic;
using UnityEngine;

// The one live T, made on its own kept GameObject when missing (or destroyed).
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    public static T instance
    {
        get
        {
            T found = FindObjectOfType(typeof(T)) as T;
            if ((UnityEngine.Object)found == null)
            {
                GameObject holder = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(holder);
                found = holder.AddComponent<T>();
            }
            return found;
        }
    }

    public static T Instance
    {
        get { return instance; }
    }

    // Answers asked since the last Update wait one more Update, so none comes in the asking frame.
    private List<Action> asked = new List<Action>();
    private List<Action> due = new List<Action>();

    protected void Answer(Action answer)
    {
        asked.Add(answer);
    }

    private void Update()
    {
        List<Action> now = due;
        due = asked;
        asked = new List<Action>();
        foreach (Action answer in now)
        {
            answer();
        }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public const int RESPONSE_OK = 0;
    public const int RESPONSE_USER_CANCELED = 1;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }

    public bool isSuccess
    {
        get { return response == RESPONSE_OK; }
    }
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string SKU)
    {
        return Purchases.Exists(p => p.SKU == SKU);
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    private List<string> products = new List<string>();
    private AndroidInventory inventory = new AndroidInventory();

    // Nothing is ever bought here, so the inventory stays empty.
    public AndroidInventory Inventory
    {
        get { return inventory; }
    }

    public void AddProduct(string SKU)
    {
        if (!products.Contains(SKU))
        {
            products.Add(SKU);
        }
    }

    public void LoadStore()
    {
        // Setup always reports success here and connects to nothing, unlike the real plugin, which
        // sets up Google Play billing.
        Answer(() => ActionBillingSetupFinished?.Invoke(new BillingResult(BillingResult.RESPONSE_OK, "Billing setup finished", null)));
    }

    public void RetrieveProducDetails()
    {
        string message = products.Count + " products retrieved";
        Answer(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(BillingResult.RESPONSE_OK, message, null)));
    }

    public void Purchase(string SKU)
    {
        GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
        purchase.SKU = SKU;
        // No purchase dialog opens, unlike the real plugin; the answer here is always a cancel
        // that carries the SKU.
        Answer(() => ActionProductPurchased?.Invoke(new BillingResult(BillingResult.RESPONSE_USER_CANCELED, "User canceled", purchase)));
    }
}

public static class AN_PoupsProxy
{
    // Popups only print, so none stays open.
    public static void HideCurrentPopup()
    {
    }
}

public static class AndroidMessage
{
    public static void Create(string title, string message)
    {
        Console.WriteLine("Popup: " + title + ": " + message);
    }
}

public static class AndroidNativeUtility
{
    public static void OpenAppRatingPage(string url)
    {
        Application.OpenURL(url);
    }
}
