// Stand-in for the Chartboost ads plug-in (CBBinding, CBManager). A cache request succeeds at once
// unless a test's own call sets failLoads; a show opens the ad (written to the log) until the back
// key closes it.
using System;
using UnityEngine;

namespace Chartboost
{
	public static class CBManager
	{
		public enum CBImpressionError { Internal, NoAdFound }

		public static Action<string, CBImpressionError> didFailToLoadInterstitialEvent;
		public static Action<CBImpressionError> didFailToLoadMoreAppsEvent;
		public static Action<string> didCloseInterstitialEvent;
		public static Action didCloseMoreAppsEvent;
		public static Action<string> didClickInterstitialEvent;
		public static Action didClickMoreAppsEvent;
		public static Action<string> didCacheInterstitialEvent;
		public static Action didCacheMoreAppsEvent;
	}

	public static class CBBinding
	{
		internal static bool failLoads;
		static Action openAdClose;

		public static void init(string appId, string appSignature) => Debug.Log("Chartboost|init");
		public static void pause(bool paused) { }
		public static void destroy() => openAdClose = null;

		public static void cacheInterstitial(string location)
		{
			Debug.Log("Chartboost|cacheInterstitial");
			if (failLoads) CBManager.didFailToLoadInterstitialEvent?.Invoke(location, CBManager.CBImpressionError.NoAdFound);
			else CBManager.didCacheInterstitialEvent?.Invoke(location);
		}

		public static void cacheMoreApps()
		{
			Debug.Log("Chartboost|cacheMoreApps");
			if (failLoads) CBManager.didFailToLoadMoreAppsEvent?.Invoke(CBManager.CBImpressionError.NoAdFound);
			else CBManager.didCacheMoreAppsEvent?.Invoke();
		}

		public static void showInterstitial(string location)
		{
			Debug.Log("Chartboost|showInterstitial: the ad is open");
			openAdClose = () => CBManager.didCloseInterstitialEvent?.Invoke(location);
		}

		public static void showMoreApps()
		{
			Debug.Log("Chartboost|showMoreApps: the more-apps wall is open");
			openAdClose = () => CBManager.didCloseMoreAppsEvent?.Invoke();
		}

		/// <summary>Closes the open ad and answers true; false when none is open.</summary>
		public static bool onBackPressed()
		{
			Action close = openAdClose;
			if (close == null) return false;
			openAdClose = null;
			Debug.Log("Chartboost|closed by the back key");
			close();
			return true;
		}
	}
}
