/*
 * Wraps the iOS StoreKit plugin's singleton for the one no-ads product and keeps all state static.
 * init registers the product and four event handlers, then loads the store. OnStoreKitInited opens
 * purchasing and picks leaderboards or the banner. buyItem and restore block further requests and
 * keep a success callback, which onTransaction runs for the no-ads product. onTransaction or
 * onRestoreTransactionComplete then reopens purchasing.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class PaymentManagerIOS
{
    public const string NOADS = "com.valriro.clickahoy.noads";
    //--------------------------------------
    //  INITIALIZE
    //--------------------------------------
    private static Dictionary<string, int> _itemDictionary = new Dictionary<string, int>
    {
        
    };
    private static bool IsInited = false;
    /// <summary>
    /// No method here sets this back to true, so after the first registration init only reloads the
    /// store.
    /// </summary>
    private static bool canInit = true;
    public static void init()
    {
        // Skipped once StoreKit has initialised successfully or once registration has already run.
        if (!IsInited && canInit) 
        {
            canInit = false;
            ISN_Singleton<IOSInAppPurchaseManager>.instance.AddProductId(NOADS);
            IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInited;
            IOSInAppPurchaseManager.OnTransactionComplete += onTransaction;
            IOSInAppPurchaseManager.OnRestoreComplete += onRestoreTransactionComplete;
            IOSInAppPurchaseManager.OnVerificationComplete += onVerificationResponce;
        }

        ISN_Singleton<IOSInAppPurchaseManager>.instance.LoadStore();
    }

    //--------------------------------------
    //  GET/SET
    //--------------------------------------

    public static bool isInited
    {
        get { return IsInited; }
    }

    //--------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------

    private static bool canBuy = false;

    /// <summary>
    /// Ignored while canBuy is false: before StoreKit init finishes, or while another buy or
    /// restore is pending.
    /// </summary>
    public static void buyItem(string productId, TweenCallback success)
    {
        if (canBuy)
        {
            purchaseSuccess = success;
            canBuy = false;
            ISN_Singleton<IOSInAppPurchaseManager>.instance.BuyProduct(productId);
        }
    }

    /// <summary>
    /// Restored transactions that reach onTransaction are handled like purchases. canBuy is
    /// reopened by onRestoreTransactionComplete.
    /// </summary>
    public static void restore(TweenCallback success)
    {
        if (canBuy)
        {
            purchaseSuccess = success;
            canBuy = false;
            ISN_Singleton<IOSInAppPurchaseManager>.instance.RestorePurchases();
        }
    }

    private static TweenCallback purchaseSuccess;

    //--------------------------------------
    //  EVENTS
    //--------------------------------------

    private static void onTransaction(IOSStoreKitResult responce)
    {
        // Purchased and Restored are handled alike. A no-ads result hides the banner and runs the
        // stored callback. Any product gets the success alert after the current alert is
        // dismissed.
        if(responce.State == InAppPurchaseState.Purchased || responce.State == InAppPurchaseState.Restored)
        {
            switch (responce.ProductIdentifier)
            {
                case NOADS:
                    AdsManager.instance.HideBanner();
                    purchaseSuccess.Invoke();
                    //remove ads
                    break;

            }
            IOSNativePopUpManager.dismissCurrentAlert();
            IOSNativePopUpManager.showMessage("Success", "The purchase was successful");
        }else if (responce.State == InAppPurchaseState.Failed)
        {
            IOSNativePopUpManager.showMessage("Fail", "Purchase failed, please try again");
        }
       
        // States other than Purchased, Restored and Failed show nothing but still reopen
        // purchasing.
        canBuy = true;
    }

    private static void onRestoreTransactionComplete(ISN_Result result)
    {
        canBuy = true;
    }

    private static void onTransactionFailed(IOSStoreKitResult e)
    {
        IOSNativePopUpManager.showMessage("Fail", "Purchase failed, please try again");
        canBuy = true;
    }

    private static void onVerificationResponce(IOSStoreKitVerificationResponse e) 
    {
    }

    private static void OnStoreKitInited(ISN_Result result)
    {
        // Handles a single init result. canBuy opens whether or not StoreKit succeeded, so buyItem
        // proceeds even after a failed init.
        IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInited;
        canBuy = true;
        if (result.IsSucceeded)
        {
            IsInited = true;
            Debug.Log("Inited successfully, Available products count: " + ISN_Singleton<IOSInAppPurchaseManager>.Instance.Products.Count);
        }
        else
        {
            Debug.Log("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
        }
        // Leaderboards connect when the Leaderboards pref is 0 or Connected is 1. The pref is set
        // to 1, so later runs depend on Connected. Otherwise the banner appears after one second.
        if (PlayerPrefs.GetInt("Leaderboards") == 0 || PlayerPrefs.GetInt("Connected") == 1)
        {
            PlayerPrefs.SetInt("Leaderboards", 1);
            GameObject.FindWithTag("MainCamera").GetComponent<LeaderBoards>().connect();
        }
        else
        {

            DOVirtual.DelayedCall(1, () => { AdsManager.instance.ShowBanner(); });
        }
    }
}
