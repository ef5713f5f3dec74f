/// <summary>
/// The ad network's side of showing ads. AdsController talks to one.
/// </summary>
public abstract class AdsProvider
{
	public enum AdType
	{
		unskipablevideo
	}

	public abstract bool IsReady(AdType type);

	/// <summary>
	/// onFinish gets true when the ad was watched to the end.
	/// </summary>
	public abstract void Show(AdType type, System.Action<bool> onFinish);

	public abstract void ShowLargeBanner();
}
