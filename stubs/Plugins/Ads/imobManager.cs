// Stand-in for imobManager, the game's wrapper over the i-mobile ad SDK (a native plug-in): it shows no ad and logs each request.
using UnityEngine;

public static class imobManager
{
	public static bool bannerVisible;

	public static void showBannerAd ()
	{
		bannerVisible = true;
		Debug.Log("imobManager: banner ad");
	}

	public static void setVisibleBannerAd (bool visible)
	{
		bannerVisible = visible;
		Debug.Log("imobManager: banner ad visible " + visible);
	}

	public static void showIconAd ()
	{
		Debug.Log("imobManager: icon ad");
	}

	public static void showInterstitialAd ()
	{
		Debug.Log("imobManager: interstitial ad");
	}
}
