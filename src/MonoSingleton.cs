using UnityEngine;

/// <summary>
/// One T for the whole game: Instance() finds it in the scene or creates it. The first one to
/// wake becomes the instance and runs Init.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T instance;

	public static T Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<T>();
			if (instance == null)
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
		}
		return instance;
	}

	protected void Awake()
	{
		if (instance == null || instance == this)
		{
			instance = (T)this;
			Init();
		}
	}

	protected virtual void Init()
	{
	}
}
