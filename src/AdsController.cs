using GoogleMobileAds.Api;

/// <summary>
/// Starts the ad SDK on first use and shows ads through the ad network's provider.
/// </summary>
public class AdsController
{
	// Placeholder: the real app id comes from the ad network's console.
	private const string appId = "ca-app-pub-0000000000000000~0000000000";

	private static AdsController instance;
	private AdsProvider provider;

	public static AdsController Instance()
	{
		if (instance == null)
			instance = new AdsController();
		return instance;
	}

	private AdsController()
	{
		MobileAds.Initialize(appId);
		provider = new AdMobProvider();
	}

	public bool IsAdReady(AdsProvider.AdType type)
	{
		return provider.IsReady(type);
	}

	/// <summary>
	/// onFinish gets whether the ad was watched.
	/// </summary>
	public void ShowAd(AdsProvider.AdType type, System.Action<bool> onFinish)
	{
		provider.Show(type, onFinish);
	}

	public void TryToShowLargeBanner(bool show)
	{
		if (show)
			provider.ShowLargeBanner();
	}
}
