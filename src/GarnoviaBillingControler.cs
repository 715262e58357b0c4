/*
 * Wraps Google Play in-app billing in static calls that each answer through one callback. Awake
 * keeps the first instance across scenes, and once a publish key is set it subscribes that
 * instance to the plugin's events. Each request stores its callback and product id on the
 * instance, and the matching success or failure event invokes that callback. PurchaseAndConsume
 * chains Consume and Purchase through these callbacks. Each kind of request has one stored
 * callback, and all requests share one product id, so starting a request before the previous one
 * answers replaces the earlier one.
 */
using System.Collections.Generic;
using UnityEngine;


public class GarnoviaBillingControler : MonoBehaviour
{
    public bool isTest = false;
    public string[] purchasesList;
    public string publishKey = string.Empty;

    private string cacheProductID;
    
    public static GarnoviaBillingControler Instance { get; private set; }

    public bool isInit { get; private set; }

    private void Awake()
    {
        // Later copies skip setup entirely, so their OnDestroy returns early and leaves the
        // singleton in place.
        if (!Instance)
        {
            Instance = this;
            isInit = false;
            DontDestroyOnLoad(gameObject);
            Initialize();
        }
    }

    public void Initialize()
    {
        if (isInit)
        {
            return;
        }

        // With no key the plugin is never initialised, isInit stays false and every static request
        // returns without calling back.
        if (string.IsNullOrEmpty(publishKey))
        {
            return;
        }

        GoogleIABManager.queryInventorySucceededEvent += QuerySuccess;
        GoogleIABManager.queryInventoryFailedEvent += QueryFail;
        GoogleIABManager.purchaseSucceededEvent += PurchaseSuccess;
        GoogleIABManager.purchaseFailedEvent += PurchaseFail;
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSuccess;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumeFail;

        GoogleIAB.init(publishKey);

        isInit = true;
    }

    private void OnDestroy()
    {
        if (!isInit)
        {
            return;
        }

        Instance = null;
        GoogleIABManager.queryInventorySucceededEvent -= QuerySuccess;
        GoogleIABManager.queryInventoryFailedEvent -= QueryFail;
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccess;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFail;
        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFail;

        GoogleIAB.unbindService();

        isInit = false;
    }

    private System.Action<bool, string[]> queryCallback = null;
    public static void Query(System.Action<bool, string[]> callback)
    {

        if (!Instance || !Instance.isInit)
        {
            return;
        }

        // An empty purchasesList also returns without calling back.
        if (Instance.purchasesList.Length <= 0)
        {
            return;
        }

        Instance.queryCallback = callback;
        GoogleIAB.queryInventory(Instance.purchasesList);
    }

    private static void QuerySuccess(List<GooglePurchase> obj, List<GoogleSkuInfo> skuinfo)
    {
        // Reports only the product ids of owned purchases, in the order the plugin returns them;
        // the sku info is not used.
        string[] result = new string[obj.Count];

        for (int i = 0; i < obj.Count; i++)
        {
            result[i] = obj[i].productId;
        }


        Instance.queryCallback(true, result);
    }

    private static void QueryFail(string log)
    {
        // On failure the callback gets false and a one-element array holding the plugin's message.
        Instance.queryCallback(false,new string[]{log});
    }

    private System.Action<bool, string> purchaseCallback = null;
    public static void Purchase(string purchaseID, System.Action<bool, string> callback)
    {
        if (!Instance || !Instance.isInit)
        {
            return;
        }

        if (string.IsNullOrEmpty(purchaseID))
        {
            return;
        }

        // In test mode every request uses the fixed Android test product id instead of the given
        // one, and callbacks report that id.
        Instance.cacheProductID = Instance.isTest ? "android.test.purchased" : purchaseID;
        Instance.purchaseCallback = callback;
        GoogleIAB.purchaseProduct(Instance.cacheProductID);
    }

    private static void PurchaseSuccess(GooglePurchase obj)
    {
        Instance.purchaseCallback(true, Instance.cacheProductID);
    }

    private static void PurchaseFail(string log)
    {
        // Failures report the cached product id, not the plugin's log text.
        Instance.purchaseCallback(false, Instance.cacheProductID);
    }

    private System.Action<bool, string> consumeCallback = null;
    public static void Consume(string purchaseID, System.Action<bool, string> callback)
    {
        if (!Instance || !Instance.isInit)
        {
            return;
        }

        if (string.IsNullOrEmpty(purchaseID))
        {
            return;
        }

        Instance.cacheProductID = Instance.isTest ? "android.test.purchased" : purchaseID;

        Instance.consumeCallback = callback;

        GoogleIAB.consumeProduct(Instance.cacheProductID);
    }

    private static void ConsumeSuccess(GooglePurchase obj)
    {
        Instance.consumeCallback(true, Instance.cacheProductID);
    }

    private static void ConsumeFail(string log)
    {
        Instance.consumeCallback(false, Instance.cacheProductID);
    }

    private System.Action<bool, string> purchaseAndConsumeCallback = null;

    public static void PurchaseAndConsume(string purchaseID, System.Action<bool, string> callback)
    {
        if (!Instance || !Instance.isInit)
        {
            return;
        }

        if (string.IsNullOrEmpty(purchaseID))
        {
            Debug.Log("Google Purchase ID is null or empty.");
            return;
        }

        Instance.cacheProductID = Instance.isTest ? "android.test.purchased" : purchaseID;
        Instance.purchaseAndConsumeCallback = callback;

        // Tries consuming first, so a copy that is already owned is consumed and reported as
        // success without a new purchase.
        Consume(Instance.cacheProductID, PurchaseAndConsume_Step1);
    }

    private static void PurchaseAndConsume_Step1(bool isSuccess, string log)
    {
        if (isSuccess)
        {
            Instance.purchaseAndConsumeCallback(true, Instance.cacheProductID);
        }
        else
        {
            // Consume failed, so a purchase is attempted, and Step2 receives its result.
            Purchase(Instance.cacheProductID, PurchaseAndConsume_Step2);
        }
    }

    private static void PurchaseAndConsume_Step2(bool isSuccess, string log)
    {
        if (isSuccess)
        {
            // The purchase succeeded, so the item is consumed right away, which lets it be bought
            // again; Step3 reports the final result.
            Consume(Instance.cacheProductID, PurchaseAndConsume_Step3);
        }
        else
        {
            // A failed purchase ends the chain with false.
            Instance.purchaseAndConsumeCallback(false, Instance.cacheProductID);
        }
    }

    private static void PurchaseAndConsume_Step3(bool isSuccess, string log)
    {
        if (isSuccess)
        {
            Instance.purchaseAndConsumeCallback(true, Instance.cacheProductID);
        }
        else
        {
            Instance.purchaseAndConsumeCallback(false, Instance.cacheProductID);
        }
    }
}
