using System;
using System.Collections;
using UnityEngine;

public class GameControl : MonoBehaviour
{
    public static GameControl Instance;
    public bool isInit { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Waits for the Chartboost wrapper, so that its cache events reach it, then asks it to cache.
    /// </summary>
    IEnumerator Start()
    {
        while (!JalnovexChartboost.Instance.isInit)
        {
            yield return null;
        }
        JalnovexChartboost.Instance.ForceCache();
        isInit = true;
    }

    public void ChartboostsShowAdsInGame(Action<bool> callback)
    {
        // The wrappers call the callback without a check.
        if (callback == null)
        {
            callback = delegate { };
        }
        if (GameData.Instance.playerData.isRemovedAds)
        {
            callback(false);
            return;
        }
        JalnovexChartboost.Instance.ShowAds(callback);
    }

    public void ChartboostsShowMoreApps(Action<bool> callback)
    {
        if (callback == null)
        {
            callback = delegate { };
        }
        JalnovexChartboost.Instance.ShowMoreApps(callback);
    }

    public void MonetizationPurchaseAndConsume(string productID)
    {
        JalnovexAndroidIAP.PurchaseAndConsume(productID, (isSuccess, item) => UIManager.Instance.ToCallbackRemoveAds(isSuccess));
    }
}
