using UnityEngine;

namespace LorriDex.Common
{
	/// <summary>
	/// Base of the menus.
	/// </summary>
	public class IMenu : MonoBehaviour
	{
	}
}
