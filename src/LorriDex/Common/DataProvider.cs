namespace LorriDex.Common
{
	/// <summary>
	/// Hands a menu a value to read while it is shown, e.g. the loading menu's progress.
	/// </summary>
	public class DataProvider
	{
		public System.Func<float> GetData;
	}
}
