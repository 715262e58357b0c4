/*
 * Manages interstitial and more-apps ads through the Chartboost binding from a lazily created
 * singleton. Initialize starts the binding and attaches event handlers. Cache events mark an ad
 * type as ready, load failures retry caching a limited number of times, and close or click events
 * mark the ad used, request a new one and report back. ShowAds and ShowMoreApps display only a
 * cached ad and keep the caller's callback for the later close or click. ShowAds can also be
 * declined by a random chance or by a minimum delay between shows.
 */
using Chartboost;
using System;
using UnityEngine;

public class JalnovexChartboost : MonoBehaviour
{
    private static JalnovexChartboost _instance = null;
    /// <summary>
    /// When no live instance is registered, reading Instance creates a GameObject with this
    /// component and registers it.
    /// </summary>
    public static JalnovexChartboost Instance
    {
        get { return RequestInstance(); }
        set { _instance = value; }
    }
    private static JalnovexChartboost RequestInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject() { name = "JalnovexChartboost" };
            _instance = obj.AddComponent<JalnovexChartboost>();
        }
        return _instance;
    }
    public bool isInit { get; private set; }
    /// <summary>
    /// The ready flags are set by cache events and cleared on close or click; they decide whether a
    /// show call displays an ad or only requests caching.
    /// </summary>
    public bool isCacheAds { get; private set; }
    public bool isCacheMoreApps { get; private set; }
    /// <summary>
    /// True from the start of a show until its close or click.
    /// </summary>
    public bool isShowing { get; private set; }


    [SerializeField]
    private string chartboostAppID;
    [SerializeField]
    private string chartboostAppSignature;

    /// <summary>
    /// Retries allowed per run of consecutive load failures; with 3, a failing ad is requested four
    /// times in all before giving up.
    /// </summary>
    [SerializeField]
    private int maxRetryCacheCount = 3;
    /// <summary>
    /// When enabled, ShowAds refuses for adsTimeDelay seconds of real time after each interstitial
    /// it shows.
    /// </summary>
    [SerializeField]
    private bool isUseTimeDelay;
    [SerializeField]
    private float adsTimeDelay = 60;

    /// <summary>
    /// When enabled, each ShowAds call goes on only with probability adsChance; with 0.6, roughly
    /// four calls in ten are declined.
    /// </summary>
    [SerializeField]
    private bool isUseChance;
    [SerializeField, Range(0, 1)]
    private float adsChance = 0.6f;

    /// <summary>
    /// Callbacks from the latest accepted show call, kept until its close or click; a new show
    /// replaces them.
    /// </summary>
    private Action<bool> AdsCallback;
    private Action<bool> MoreAppsCallback;
    /// <summary>
    /// Consecutive cache failures per ad type, reset to zero after a successful cache or once
    /// retries run out, so a later request starts a fresh count.
    /// </summary>
    private int retryCountAds;
    private int retryCountMoreApps;

    //public action
    public Action ActionCacheAds;
    public Action ActionCacheMoreApps;
    /// <summary>
    /// ShowEvent fires right after a show is requested; HideEvent fires after the matching close or
    /// click callback.
    /// </summary>
    public Action ShowEvent;
    public Action HideEvent;

    /// <summary>
    /// Real-time point before which ShowAds refuses when the delay is on. It starts at zero, so the
    /// first show is never delayed; e.g. a show at 100 s with adsTimeDelay 60 blocks further shows
    /// until 160 s.
    /// </summary>
    private float _adsDelay;

    void Awake()
    {
        // The first instance to wake claims the static slot; a later one leaves it as is.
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

    /// <summary>
    /// Starts the binding with the configured ID and signature, attaches handlers and clears the
    /// ready flags. No ad is requested here; caching starts with ForceCache or a show call.
    /// </summary>
    private void Initialize()
    {
        Debug.Log("JalnovexChartboost|Initialize");
        CBBinding.init(chartboostAppID, chartboostAppSignature);
        CBManager.didFailToLoadInterstitialEvent += OnAdsLoadFailedEvent;
        CBManager.didFailToLoadMoreAppsEvent += OnMoreAppsLoadFailedEvent;



        CBManager.didCloseInterstitialEvent += OnAdsCloseEvent;
        CBManager.didCloseMoreAppsEvent += OnMoreAppsCloseEvent;
        CBManager.didClickInterstitialEvent += OnAdsClickEvent;
        CBManager.didClickMoreAppsEvent += OnMoreAppsClickEvent;
        CBManager.didCacheInterstitialEvent += OnAdsCache;
        CBManager.didCacheMoreAppsEvent += OnMoreAppsCache;
        isCacheAds = false;
        isCacheMoreApps = false;
        isShowing = false;
        isInit = true;
    }

    /// <summary>
    /// Requests caching only for ad types not already marked ready.
    /// </summary>
    public void ForceCache()
    {
        Debug.Log("JalnovexChartboost|ForceCache");
        if (!isCacheAds)
        {
            CBBinding.cacheInterstitial(null);
        }
        if (!isCacheMoreApps)
        {
            CBBinding.cacheMoreApps();
        }
    }





    private void OnAdsCache(string log)
    {
        Debug.Log("JalnovexChartboost|OnAdsCache");
        // Resets the failure count so a later failure gets the full retry budget again.
        retryCountAds = 0;
        isCacheAds = true;
        if (ActionCacheAds != null)
        {
            ActionCacheAds();
        }
    }

    private void OnMoreAppsCache()
    {
        Debug.Log("JalnovexChartboost|OnMoreAppsCache");
        retryCountMoreApps = 0;
        isCacheMoreApps = true;
        if (ActionCacheMoreApps != null)
        {
            ActionCacheMoreApps();
        }
    }

    private void OnAdsLoadFailedEvent(string log, CBManager.CBImpressionError error)
    {
        Debug.Log("JalnovexChartboost|OnAdsLoadFailedEvent|error: " + error);
        // Trace with maxRetryCacheCount 3: failures one to three re-request and raise the count to
        // 1, 2 and 3; the fourth failure only resets it to zero and stops.
        if (retryCountAds < maxRetryCacheCount)
        {
            retryCountAds++;
            CBBinding.cacheInterstitial(null);
            Debug.Log("JalnovexChartboost|OnAdsLoadFailedEvent|retryCountAds: " + retryCountAds);
        }
        else
        {
            retryCountAds = 0;
        }
    }

    /// <summary>
    /// Same retry rule as the interstitial handler, with its own counter.
    /// </summary>
    private void OnMoreAppsLoadFailedEvent(CBManager.CBImpressionError error)
    {
        Debug.Log("JalnovexChartboost|OnMoreAppsLoadFailedEvent|log: " + error);
        if (retryCountMoreApps < maxRetryCacheCount)
        {
            retryCountMoreApps++;
            CBBinding.cacheMoreApps();
            Debug.Log("JalnovexChartboost|OnMoreAppsLoadFailedEvent|retryCountMoreApps: " + retryCountMoreApps);
        }
        else
        {
            retryCountMoreApps = 0;
        }
    }

    /// <summary>
    /// A close ends the display: the ad counts as used, a replacement is requested at once, and the
    /// stored callback gets true.
    /// </summary>
    private void OnAdsCloseEvent(string log)
    {
        Debug.Log("JalnovexChartboost|OnAdsCloseEvent");
        isShowing = false;
        //cache more
        isCacheAds = false;
        CBBinding.cacheInterstitial(null);
        if (AdsCallback != null)
        {
            AdsCallback(true);
        }
        if (HideEvent != null)
        {
            HideEvent();
        }
    }

    private void OnMoreAppsCloseEvent()
    {
        Debug.Log("JalnovexChartboost|OnMoreAppsCloseEvent");
        isShowing = false;
        //cache more
        isCacheMoreApps = false;
        CBBinding.cacheMoreApps();
        if (MoreAppsCallback != null)
        {
            MoreAppsCallback(true);
        }
        if (HideEvent != null)
        {
            HideEvent();
        }
    }

    /// <summary>
    /// A click is handled exactly like a close, including the callback receiving true.
    /// </summary>
    private void OnAdsClickEvent(string log)
    {
        Debug.Log("JalnovexChartboost|OnAdsClickEvent");
        isShowing = false;
        //cache more
        isCacheAds = false;
        CBBinding.cacheInterstitial(null);
        if (AdsCallback != null)
        {
            AdsCallback(true);
        }
        if (HideEvent != null)
        {
            HideEvent();
        }
    }

    private void OnMoreAppsClickEvent()
    {
        Debug.Log("JalnovexChartboost|OnAdsClickEvent");
        isShowing = false;
        //cache more
        isCacheMoreApps = false;
        CBBinding.cacheMoreApps();
        if (MoreAppsCallback != null)
        {
            MoreAppsCallback(true);
        }
        if (HideEvent != null)
        {
            HideEvent();
        }
    }
    /// <summary>
    /// Checks in order chance, delay, then readiness. Any refusal calls the callback with false at
    /// once, while a shown ad reports later through close or click.
    /// </summary>
    public void ShowAds(Action<bool> callback)
    {
        Debug.Log("JalnovexChartboost|ShowAds|isCacheAds: " + isCacheAds);


        if (isUseChance)
        {
            if (UnityEngine.Random.Range(0f, 1f) > adsChance)
            {
                callback(false);
                return;
            }
        }

        if (isUseTimeDelay)
        {
            if (Time.realtimeSinceStartup < _adsDelay)
            {
                callback(false);
                return;
            }
        }


        if (isCacheAds)
        {
            isShowing = true;
            AdsCallback = callback;
            CBBinding.showInterstitial(null);
            if (ShowEvent != null)
            {
                ShowEvent();
            }

            // The delay window is measured from the moment of showing, not from closing.
            _adsDelay = Time.realtimeSinceStartup + adsTimeDelay;
        }
        else
        {
            // Without a cached ad the call fails now and also asks for one, so a later call may
            // succeed.
            callback(false);
            CBBinding.cacheInterstitial(null);
        }
    }

    /// <summary>
    /// Same as the readiness branch of ShowAds, without the chance or delay checks.
    /// </summary>
    public void ShowMoreApps(Action<bool> callback)
    {
        Debug.Log("JalnovexChartboost|ShowMoreApps|isCacheMoreApps: " + isCacheMoreApps);
        if (isCacheMoreApps)
        {
            isShowing = true;
            MoreAppsCallback = callback;
            CBBinding.showMoreApps();
            if (ShowEvent != null)
            {
                ShowEvent();
            }
        }
        else
        {
            callback(false);
            CBBinding.cacheMoreApps();
        }
    }

    /// <summary>
    /// Forwards app pause and resume to the binding.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        CBBinding.pause(paused);
    }

    void OnEnable()
    {
        // Brings the binding back after OnDisable tore it down; the first start is left to Start.
        if (isInit)
        {
            CBBinding.init(chartboostAppID, chartboostAppSignature);
        }
    }

    /// <summary>
    /// Unity also calls this just before OnDestroy, so the binding is torn down on destruction too.
    /// </summary>
    void OnDisable()
    {
        CBBinding.destroy();
    }

    public void Update()
    {
        // Escape key-up is passed to CBBinding.onBackPressed; its result only ends this method
        // early.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (CBBinding.onBackPressed())
            {
                return;
            }
        }
    }
    void OnDestroy()
    {
        CBManager.didFailToLoadInterstitialEvent -= OnAdsLoadFailedEvent;
        CBManager.didFailToLoadMoreAppsEvent -= OnMoreAppsLoadFailedEvent;
        CBManager.didClickInterstitialEvent -= OnAdsClickEvent;
        CBManager.didClickMoreAppsEvent -= OnMoreAppsClickEvent;
        CBManager.didCloseInterstitialEvent -= OnAdsCloseEvent;
        CBManager.didCloseMoreAppsEvent -= OnMoreAppsCloseEvent;
        CBManager.didCacheInterstitialEvent -= OnAdsCache;
        CBManager.didCacheMoreAppsEvent -= OnMoreAppsCache;

        isInit = false;
        // Clears the static slot only when it points here, so destroying a second instance leaves
        // the registered one in place.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
