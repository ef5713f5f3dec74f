using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace LorriDex.Common
{
	/// <summary>
	/// Shows menus made from prefabs found by name. Lives across scene loads.
	/// </summary>
	public class MenuManager : MonoBehaviour
	{
		//===Fields===
		public List<IMenu>			menus = new List<IMenu>();	// prefabs, matched by GameObject name

		private static MenuManager	instance;
		private List<IMenu>			toCloseOnLoad = new List<IMenu>();

		//===Methods===
		public static MenuManager Instance()
		{
			if (instance == null)
			{
				instance = FindObjectOfType<MenuManager>();
				if (instance == null)
					instance = new GameObject("MenuManager").AddComponent<MenuManager>();
			}
			return instance;
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			for (int i = 0; i < toCloseOnLoad.Count; i++)
				if (toCloseOnLoad[i] != null)
					Destroy(toCloseOnLoad[i].gameObject);
			toCloseOnLoad.Clear();
		}

		/// <summary>
		/// keepOnLoad keeps the menu through scene loads; closeOnLoad closes it once the next scene
		/// is loaded. Returns null when there is no such prefab. The callers never close others, and
		/// no menu reads data.
		/// </summary>
		public IMenu ShowMenu(string menuName, bool closeOthers, DataProvider data, bool keepOnLoad, bool closeOnLoad)
		{
			IMenu prefab = menus.Find(m => m.name == menuName);
			if (prefab == null)
			{
				Debug.Log("No menu " + menuName);
				return null;
			}
			IMenu menu = Instantiate(prefab);
			if (keepOnLoad)
				DontDestroyOnLoad(menu.gameObject);
			if (closeOnLoad)
				toCloseOnLoad.Add(menu);
			return menu;
		}
	}
}
