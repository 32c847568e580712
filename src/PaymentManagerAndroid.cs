/*
 * Wraps the Android billing plugin's singleton for one no-ads product and keeps all state in
 * static fields. init registers the product and event handlers, then loads the store. The
 * billing-setup handler requests product details, and the product-details handler marks the store
 * ready, opens purchasing, then connects leaderboards or shows the banner. purchase and restore
 * store a success callback, which OnProcessingPurchasedProduct runs when the no-ads product is
 * confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class PaymentManagerAndroid : MonoBehaviour
{
    public const string NOADS = "com.valriro.clickahoy.noads";

    private static Dictionary<string, int> _itemDictionary = new Dictionary<string, int>
    {
    };

    //--------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------
    private static bool _isInited = false;
    /// <summary>
    /// Guards the one-time product registration and event subscription, so repeated init calls only
    /// reload the store and add no duplicate handlers.
    /// </summary>
    private static bool canInit = true;
    public static void init()
    {
        if (canInit)
        {
            canInit = false;
            SA_Singleton<AndroidInAppPurchaseManager>.instance.AddProduct(NOADS);
            // attach purchase events
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;


        }

        // load market store
        SA_Singleton<AndroidInAppPurchaseManager>.instance.LoadStore();
    }

    /// <summary>
    /// Re-arms init, so its next call registers the product and subscribes the purchase and setup
    /// handlers again.
    /// </summary>
    public static void setCanInit()
    {
        canInit = true;
    }

    public static bool isInited
    {
        get { return _isInited; }
    }

    /// <summary>
    /// Stays false until product details arrive. It is cleared while a purchase is in flight and
    /// set again by OnProductPurchased whatever the outcome, so only one purchase request runs at a
    /// time.
    /// </summary>
    private static bool canBuy = false;
    /// <summary>
    /// Does nothing while canBuy is false. The callback is kept until the purchase result arrives.
    /// </summary>
    public static void purchase(string SKU, TweenCallback success)
    {
        if(canBuy)
        {
            canBuy = false;
            purchaseSuccess = success;
            SA_Singleton<AndroidInAppPurchaseManager>.instance.Purchase(SKU);
        }
    }

    public static void restore(string SKU,TweenCallback success)
    {

        if (canBuy)
        {
            // Walks the inventory. For each purchase reported as owned, it builds a template
            // holding only the SKU and runs the same processing as a new purchase. Each owned
            // no-ads entry therefore hides the banner, invokes the callback and shows the success
            // message. canBuy is checked here but not cleared.
            for (var i = 0; i < SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases.Count; i++)
            {
                if (SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.IsProductPurchased(SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases[i].SKU))
                {
                    
                    purchaseSuccess = success;
                    GooglePurchaseTemplate purch = new GooglePurchaseTemplate();
                    purch.SKU = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases[i].SKU;
                    OnProcessingPurchasedProduct(purch);
                }
            }
        }
    }
    /// <summary>
    /// Shared by purchase and restore: the latest caller's callback replaces any earlier one.
    /// </summary>
    private static TweenCallback purchaseSuccess;
    //--------------------------------------
    //  PRIVATE METHODS
    //--------------------------------------

    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        
        // Only the no-ads SKU has an effect. Any other SKU still closes the current popup and gets
        // the success message.
        switch (purchase.SKU)
        {
            case NOADS:
                AdsManager.instance.HideBanner();
                purchaseSuccess.Invoke();
                //remove ads
                break;

            
        }
        AN_PoupsProxy.HideCurrentPopup();
        AndroidMessage.Create("Success", "The purchase was successful");
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
            
        }
        else
        {
            // A failed result with response 7 hands the SKU to restore along with the current
            // callback. Any other failure only shows a message.
            if(result.response == 7)
            {
                restore(result.purchase.SKU, purchaseSuccess);
            }
            else
            {
                AndroidMessage.Create("Fail", "Purchase failed, please try again");
            }
        }
        // Reopens purchasing after any result, success or failure.
        canBuy = true;
    }


    private static void OnBillingConnected(BillingResult result)
    {
        // Unsubscribes itself, so each subscription made by init handles exactly one setup result.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.isSuccess)
        {
            // Store connection is Successful. Next we loading product and customer purchasing details
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
            // The product-details handler is attached only after a successful connection.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        }
        else
        {
            
            // Connects leaderboards when the Leaderboards pref is still 0 or Connected is 1.
            // Writing 1 means later runs connect only while Connected is 1. Otherwise the banner
            // appears after a 1-second delay. On this path canBuy stays false.
            if (PlayerPrefs.GetInt("Leaderboards") == 0 || PlayerPrefs.GetInt("Connected") == 1)
            {
                PlayerPrefs.SetInt("Leaderboards", 1);
                GameObject.FindWithTag("MainCamera").GetComponent<LeaderBoards>().connect();
            }
            else
            {
               
                DOVirtual.DelayedCall(1,() => {AdsManager.instance.ShowBanner(); });
            }
        }
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    public static void OnRetriveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;

        if (result.isSuccess)
        {
            // _isInited records only a successful retrieval, but canBuy opens either way.
            _isInited = true;
        }
        canBuy = true;
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
        // Same leaderboard-or-banner choice as the failed-connection path, except the banner is
        // shown at once.
        if (PlayerPrefs.GetInt("Leaderboards") == 0 || PlayerPrefs.GetInt("Connected") == 1)
        {
            PlayerPrefs.SetInt("Leaderboards", 1);
            GameObject.FindWithTag("MainCamera").GetComponent<LeaderBoards>().connect();
        }
        else
        {
            AdsManager.instance.ShowBanner();
        }
    }
}
