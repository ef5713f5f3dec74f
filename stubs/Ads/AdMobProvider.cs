// Stand-in for the ad network's provider (Google Mobile Ads): always ready, every ad counts as
// watched at once, and a banner only logs. Nothing is shown.
using UnityEngine;

public class AdMobProvider : AdsProvider
{
	public override bool IsReady(AdType type) {
		return true;
	}

	public override void Show(AdType type, System.Action<bool> onFinish) {
		Debug.Log("Ad shown: " + type);
		onFinish(true);
	}

	public override void ShowLargeBanner() {
		Debug.Log("Large banner shown");
	}
}
