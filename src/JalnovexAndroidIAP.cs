/*
 * Wraps the Google in-app billing plugin in a lazily created singleton that exposes static query,
 * purchase and consume calls. Each call stores its callback, sets isProcess and starts one plugin
 * request. The matching success or failure event handler clears isProcess and then invokes the
 * stored callback. Calls made before Initialize completes, or while a request is pending, return
 * without ever calling their callback. PurchaseAndConsume chains these calls: it tries a consume
 * first and falls back to purchase-then-consume.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

public class JalnovexAndroidIAP : MonoBehaviour
{
    private static JalnovexAndroidIAP _instance = null;
    /// <summary>
    /// When no live instance is registered, reading Instance creates a GameObject carrying this
    /// component and registers it, so the static methods create the service on first use.
    /// </summary>
    public static JalnovexAndroidIAP Instance
    {
        get { return RequestInstance(); }
        set { _instance = value; }
    }
    private static JalnovexAndroidIAP RequestInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject() { name = "JalnovexAndroidIAP" };
            _instance = obj.AddComponent<JalnovexAndroidIAP>();
        }
        return _instance;
    }

    /// <summary>
    /// isInit is true from a completed Initialize until OnDestroy; isProcess is true while one
    /// plugin request awaits its success or failure event.
    /// </summary>
    public bool isInit { get; private set; }
    public bool isProcess { get; private set; }
    /// <summary>
    /// Product IDs sent with queryInventory; an empty array makes Query return without querying.
    /// </summary>
    public string[] purchasesList;
    private Action<bool, List<GooglePurchase>> queryCallback;
    private Action<bool, GooglePurchase> purchaseCallback;
    private Action<bool, GooglePurchase> consumeCallback;
    private Action<bool, GooglePurchase> purchaseAndConsumeCallback;
    /// <summary>
    /// Product ID kept across the steps of PurchaseAndConsume, because the step callbacks receive
    /// only a success flag and a purchase.
    /// </summary>
    private string cacheProductID;
    /// <summary>
    /// Product details from the last successful inventory query. Query replaces it with an empty
    /// list when it starts, so IsItemAvailable reports false until that query succeeds.
    /// </summary>
    public List<GoogleSkuInfo> availableItemList { get; private set; }
    [SerializeField]
    private bool enableLogging = true;
    [SerializeField]
    private bool setAutoVerifySignatures = true;
    public string publishKey = string.Empty;


    /// <summary>
    /// The first instance to wake claims the static slot; a later one leaves it as is.
    /// </summary>
    void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
        isInit = false;
    }

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        Debug.Log("JalnovexAndroidIAP|Initialize");
        if (isInit)
        {
            return;
        }
        // Without a publish key no handlers are attached and isInit stays false, so every static
        // request is refused until Initialize is called again with a key.
        if (string.IsNullOrEmpty(publishKey))
        {
            return;
        }

        // The handlers are attached before GoogleIAB.init, so events raised in answer to init
        // already find them.
        GoogleIABManager.billingSupportedEvent += BillingSupport;
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupport;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += Verification;
        GoogleIABManager.queryInventorySucceededEvent += QuerySuccess;
        GoogleIABManager.queryInventoryFailedEvent += QueryFail;

        GoogleIABManager.purchaseSucceededEvent += PurchaseSuccess;
        GoogleIABManager.purchaseFailedEvent += PurchaseFail;

        GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSuccess;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumeFail;

        GoogleIAB.enableLogging(enableLogging);
        GoogleIAB.setAutoVerifySignatures(setAutoVerifySignatures);
        GoogleIAB.init(publishKey);

        isInit = true;
        isProcess = false;
    }


    void OnDestroy()
    {
        Debug.Log("JalnovexAndroidIAP|OnDestroy");
        // Skipped when Initialize never completed, since no handlers were attached then.
        if (!isInit)
        {
            return;
        }
        GoogleIABManager.billingSupportedEvent -= BillingSupport;
        GoogleIABManager.billingNotSupportedEvent -= BillingNotSupport;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= Verification;
        GoogleIABManager.queryInventorySucceededEvent -= QuerySuccess;
        GoogleIABManager.queryInventoryFailedEvent -= QueryFail;

        GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccess;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFail;

        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFail;

        GoogleIAB.unbindService();

        isInit = false;
        isProcess = false;
        // Clearing the slot lets the next read of Instance create a fresh object.
        Instance = null;
    }

    /// <summary>
    /// BillingSupport, BillingNotSupport and Verification only log; they change no state and call
    /// no callback.
    /// </summary>
    private void BillingSupport()
    {
        Debug.Log("JalnovexAndroidIAP|BillingSupport");
    }

    private void BillingNotSupport(string log)
    {
        Debug.Log("JalnovexAndroidIAP|BillingNotSupport: " + log);
    }

    private void Verification(string purchase, string log)
    {
        Debug.Log("JalnovexAndroidIAP|Verification: " + purchase + "|log: " + log);
    }




    /// <summary>
    /// Queries every ID in purchasesList; the callback later gets true with the owned purchases, or
    /// false and null on failure.
    /// </summary>
    public static void Query(Action<bool, List<GooglePurchase>> callback)
    {
        Debug.Log("JalnovexAndroidIAP|Query: " + string.Join(", ", Instance.purchasesList) + "|isProcess:" + Instance.isProcess);
        if (!Instance || !Instance.isInit)
        {
            return;
        }
        if (Instance.isProcess)
        {
            return;
        }
        if (Instance.purchasesList.Length <= 0)
        {
            return;
        }
        Instance.availableItemList = new List<GoogleSkuInfo>();
        // Set before the request, so a second call is refused by the isProcess check until one of
        // the result handlers runs.
        Instance.isProcess = true;
        Instance.queryCallback = callback;
        GoogleIAB.queryInventory(Instance.purchasesList);
    }

    private void QuerySuccess(List<GooglePurchase> items, List<GoogleSkuInfo> skusinfo)
    {
        Debug.Log("JalnovexAndroidIAP|QuerySuccess");
        // isProcess is cleared before the callback runs, so the callback may start the next
        // request itself. The same order in the other handlers is what lets PurchaseAndConsume
        // chain its steps.
        isProcess = false;
        foreach (var item in items)
        {
            Debug.Log("JalnovexAndroidIAP|QuerySuccess|" + item.ToString());
        }
        foreach (var item in skusinfo)
        {
            Debug.Log("JalnovexAndroidIAP|QuerySuccess|" + item.ToString());
        }
        Debug.Log(Convert.ToString(items));
        Debug.Log(Convert.ToString(skusinfo));
        // Copies the event's list into a new list owned by this object.
        availableItemList = new List<GoogleSkuInfo>(skusinfo);
        Utils.logObject(items);
        Utils.logObject(skusinfo);
        queryCallback(true, items);
    }

    private void QueryFail(string log)
    {
        Debug.Log("JalnovexAndroidIAP|QueryFail: " + log);
        isProcess = false;
        queryCallback(false, null);
    }



    /// <summary>
    /// Linear search of the last query's product details by productId. It returns false before any
    /// query and while a query is pending, because the list is null or empty then.
    /// </summary>
    public static bool IsItemAvailable(string productID)
    {
        if (Instance.availableItemList == null)
        {
            return false;
        }
        foreach (var item in Instance.availableItemList)
        {
            if (item.productId == productID)
            {
                return true;
            }
        }
        return false;
    }




    /// <summary>
    /// Starts a purchase of one product ID; the callback gets true and the purchase, or false and
    /// null.
    /// </summary>
    public static void Purchase(string purchaseID, Action<bool, GooglePurchase> callback)
    {
        Debug.Log("JalnovexAndroidIAP|Purchase: " + purchaseID + "|isProcess:" + Instance.isProcess);
        if (!Instance || !Instance.isInit)
        {
            return;
        }
        if (Instance.isProcess)
        {
            return;
        }
        if (string.IsNullOrEmpty(purchaseID))
        {
            return;
        }
        Instance.isProcess = true;
        Instance.purchaseCallback = callback;
        GoogleIAB.purchaseProduct(purchaseID);
    }

    private void PurchaseSuccess(GooglePurchase item)
    {
        Debug.Log("JalnovexAndroidIAP|PurchaseSuccess: " + item.ToString());
        isProcess = false;
        purchaseCallback(true, item);
    }

    private void PurchaseFail(string log)
    {
        Debug.Log("JalnovexAndroidIAP|PurchaseFail: " + log);
        isProcess = false;
        purchaseCallback(false, null);
    }




    /// <summary>
    /// Asks the plugin to consume one product ID; the callback gets true and the purchase, or false
    /// and null.
    /// </summary>
    public static void Consume(string purchaseID, Action<bool, GooglePurchase> callback)
    {
        Debug.Log("JalnovexAndroidIAP|Consume: " + purchaseID + "|isProcess:" + Instance.isProcess);
        if (!Instance || !Instance.isInit)
        {
            return;
        }
        if (Instance.isProcess)
        {
            return;
        }
        if (string.IsNullOrEmpty(purchaseID))
        {
            return;
        }
        Instance.isProcess = true;
        Instance.consumeCallback = callback;
        GoogleIAB.consumeProduct(purchaseID);
    }

    private void ConsumeSuccess(GooglePurchase item)
    {
        Debug.Log("JalnovexAndroidIAP|ConsumeSuccess: " + item.ToString());
        isProcess = false;
        consumeCallback(true, item);
    }

    private void ConsumeFail(string log)
    {
        Debug.Log("JalnovexAndroidIAP|ConsumeFail: " + log);
        isProcess = false;
        consumeCallback(false, null);
    }



    /// <summary>
    /// Runs consume, then on failure purchase, then consume, all through the shared isProcess gate.
    /// E.g. with nothing owned, the first consume fails, the purchase succeeds and the second
    /// consume succeeds, so the callback receives true once.
    /// </summary>
    public static void PurchaseAndConsume(string purchaseID, Action<bool, GooglePurchase> callback)
    {
        Debug.Log("JalnovexAndroidIAP|PurchaseAndConsume: " + purchaseID + "|isProcess:" + Instance.isProcess);
        if (!Instance || !Instance.isInit)
        {
            return;
        }
        if (Instance.isProcess)
        {
            return;
        }
        if (string.IsNullOrEmpty(purchaseID))
        {
            return;
        }
        Instance.cacheProductID = purchaseID;
        Instance.purchaseAndConsumeCallback = callback;
        // A successful first consume of an existing purchase is reported as success at once,
        // without buying again.
        Consume(purchaseID, PurchaseAndConsume_Step1);
    }

    /// <summary>
    /// After a failed consume the product is purchased. ConsumeFail clears isProcess before calling
    /// back here, so Purchase passes its isProcess check.
    /// </summary>
    static void PurchaseAndConsume_Step1(bool isSuccess, GooglePurchase item)
    {
        Debug.Log("GarnoviaBillingControler|PurchaseAndConsume_Step1|isSuccess: " + isSuccess + "|isProcess:" + Instance.isProcess);
        if (isSuccess)
        {
            Instance.purchaseAndConsumeCallback(true, item);
            return;
        }
        else
        {
            Purchase(Instance.cacheProductID, PurchaseAndConsume_Step2);
            return;
        }
    }

    /// <summary>
    /// A successful purchase is followed by a consume of the same cached ID; a failed purchase ends
    /// the chain with false and null.
    /// </summary>
    static void PurchaseAndConsume_Step2(bool isSuccess, GooglePurchase item)
    {
        Debug.Log("GarnoviaBillingControler|PurchaseAndConsume_Step2|isSuccess: " + isSuccess + "|isProcess:" + Instance.isProcess);
        if (isSuccess)
        {
            Consume(Instance.cacheProductID, PurchaseAndConsume_Step3);
            return;
        }
        else
        {
            Instance.purchaseAndConsumeCallback(false, null);
            return;
        }

    }

    /// <summary>
    /// Reports the final consume result, passing on the purchase from the consume event when it
    /// succeeds.
    /// </summary>
    static void PurchaseAndConsume_Step3(bool isSuccess, GooglePurchase item)
    {
        Debug.Log("GarnoviaBillingControler|PurchaseAndConsume_Step3|isSuccess: " + isSuccess + "|isProcess:" + Instance.isProcess);
        if (isSuccess)
        {
            Instance.purchaseAndConsumeCallback(true, item);
            return;
        }
        else
        {
            Instance.purchaseAndConsumeCallback(false, null);
            return;
        }
    }
}
