using UnityEngine;

namespace LorriDex.Common
{
	/// <summary>
	/// Base of the menus. data is what MenuManager showed the menu with.
	/// </summary>
	public class IMenu : MonoBehaviour
	{
		public DataProvider data;
	}
}
