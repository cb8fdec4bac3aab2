// Stand-in for the Amazon Mobile Ads plug-in: it fetches and shows no ad, but raises the
// AmazonAdListener events the plug-in raises (loaded, failed, expanded, dismissed).
// Events are raised at once, inside the call. A shown interstitial is dismissed at once too, since
// nobody can close it, so a caller waiting on the dismissal carries on by itself.
using System;

public static class AmazonAds
{
	public enum ADSIZE
	{
		SIZE_300x250,
		SIZE_728x90
	}

	public enum SCREENPOS
	{
		POS_BOTTOM
	}

	static bool isInitialized;
	static bool isInterstitialLoaded;

	// Whether a banner would be on screen now.
	public static bool isBannerShowing { get; private set; }
	// The size of the banner last shown.
	public static ADSIZE bannerSize { get; private set; }

	public static void init(string appId, bool enableLogging, bool enableTesting, bool enableGeoLocation)
	{
		isInitialized = true;
	}

	public static void loadInterstitialAd(int timeout)
	{
		if (!isInitialized)
		{
			AmazonAdListener.RaiseInterstitialFailedToLoadAd("Ads not initialised");
			return;
		}
		isInterstitialLoaded = true;
		AmazonAdListener.RaiseInterstitialAdLoaded("Interstitial loaded");
	}

	// Does nothing unless an interstitial is loaded; the loaded ad is used up.
	public static void showInterstitialAd()
	{
		if (!isInterstitialLoaded)
			return;
		isInterstitialLoaded = false;
		AmazonAdListener.RaiseInterstitialAdExpanded("Interstitial shown");
		AmazonAdListener.RaiseInterstitialAdDismissed("Interstitial dismissed");
	}

	public static void showBannerAd(ADSIZE size, SCREENPOS position, int timeout)
	{
		if (!isInitialized)
		{
			AmazonAdListener.RaiseBannerFailedToLoadAd("Ads not initialised");
			return;
		}
		isBannerShowing = true;
		bannerSize = size;
		AmazonAdListener.RaiseBannerAdLoaded("Banner loaded");
	}

	public static void removeAds()
	{
		isBannerShowing = false;
	}

	// Forgets init, the loaded ad, the banner and every listener handler.
	public static void Reset()
	{
		isInitialized = false;
		isInterstitialLoaded = false;
		isBannerShowing = false;
		AmazonAdListener.Clear();
	}
}

public static class AmazonAdListener
{
	public static event Action<string> BannerAdLoaded;
	public static event Action<string> BannerFailedToLoadAd;
	public static event Action<string> BannerAdExpanded;
	public static event Action<string> BannerAdCollapsed;
	public static event Action<string> BannerAdDismissed;
	public static event Action<string> BannerAdResized;

	public static event Action<string> InterstitialAdLoaded;
	public static event Action<string> InterstitialFailedToLoadAd;
	public static event Action<string> InterstitialAdExpanded;
	public static event Action<string> InterstitialAdCollapsed;
	public static event Action<string> InterstitialAdDismissed;
	public static event Action<string> InterstitialAdResized;

	internal static void RaiseBannerAdLoaded(string message) { BannerAdLoaded?.Invoke(message); }
	internal static void RaiseBannerFailedToLoadAd(string message) { BannerFailedToLoadAd?.Invoke(message); }
	internal static void RaiseInterstitialAdLoaded(string message) { InterstitialAdLoaded?.Invoke(message); }
	internal static void RaiseInterstitialFailedToLoadAd(string message) { InterstitialFailedToLoadAd?.Invoke(message); }
	internal static void RaiseInterstitialAdExpanded(string message) { InterstitialAdExpanded?.Invoke(message); }
	internal static void RaiseInterstitialAdDismissed(string message) { InterstitialAdDismissed?.Invoke(message); }

	internal static void Clear()
	{
		BannerAdLoaded = null;
		BannerFailedToLoadAd = null;
		BannerAdExpanded = null;
		BannerAdCollapsed = null;
		BannerAdDismissed = null;
		BannerAdResized = null;
		InterstitialAdLoaded = null;
		InterstitialFailedToLoadAd = null;
		InterstitialAdExpanded = null;
		InterstitialAdCollapsed = null;
		InterstitialAdDismissed = null;
		InterstitialAdResized = null;
	}
}
