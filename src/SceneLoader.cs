/*
 * Loads a scene asynchronously by name or build index, with each call creating its own GameObject
 * to run the loading coroutine. Load activates the scene as soon as it is ready, while Preload
 * holds activation until allowSceneActivation is set true. Progress is read through
 * ProgressProvider, which is passed to the loading menu via dataProvider. The menu is shown either
 * from the start or once loading runs past half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using LorriDex.Common;

public class SceneLoader : MonoBehaviour {

	/// <summary>
	/// Only string and int arguments start a load; an argument of any other type does nothing.
	/// </summary>
	static public void Load(object scene, bool loadingMenuNow = false)
	{
		if (scene.GetType() == typeof(String))
		{
			String sceneName = (String)scene;
			GameObject go = new GameObject("Loading_" + sceneName);
			SceneLoader sceneLoader = go.AddComponent<SceneLoader>();
			sceneLoader.loadingMenuNow = loadingMenuNow;
			sceneLoader.LoadScene(scene);
		}
		else if (scene.GetType() == typeof(int))
		{
			int sceneIndex = (int)scene;
			GameObject go = new GameObject("Loading_" + sceneIndex);
			SceneLoader sceneLoader = go.AddComponent<SceneLoader>();
			sceneLoader.loadingMenuNow = loadingMenuNow;
			sceneLoader.LoadScene(scene);
		}
	}

	/// <summary>
	/// Returns null for argument types other than string or int, so callers must check the result.
	/// </summary>
	static public SceneLoader Preload(object scene)
	{
		if (scene.GetType() == typeof(String))
		{
			String sceneName = (String)scene;
			GameObject go = new GameObject("Loading_" + sceneName);
			SceneLoader sceneLoader = go.AddComponent<SceneLoader>();
			return sceneLoader.PreloadScene(scene);
		}
		else if (scene.GetType() == typeof(int))
		{
			int sceneIndex = (int)scene;
			GameObject go = new GameObject("Loading_" + sceneIndex);
			SceneLoader sceneLoader = go.AddComponent<SceneLoader>();
			return sceneLoader.PreloadScene(scene);
		}
		else
			return null;
	}
	
	void Awake()
	{
	}
	
	void Start ()
	{
	}
	
	private float progress = 0.0f;
	private float startTime;
	bool loadingMenuShowed = false;
	
	void Update()
	{
	}
	
	/// <summary>
	/// Starts the load with activation off; Unity then holds the load before activation and isDone
	/// stays false, so the coroutine keeps polling until allowSceneActivation is set true.
	/// </summary>
	public SceneLoader PreloadScene(object scene)
	{
		dataProvider.GetData = ProgressProvider;
		
		startTime = Time.realtimeSinceStartup;
		
		StartCoroutine(LoadSceneCoroutine(scene, false));

		return this;
	}
	
	public void LoadScene(object scene)
	{
		dataProvider.GetData = ProgressProvider;
		
		startTime = Time.realtimeSinceStartup;
		
		StartCoroutine(LoadSceneCoroutine(scene));
	}

	AsyncOperation ao = null;
	
	private bool allowSceneActivation_ = false;

	/// <summary>
	/// The value is also forwarded to the running operation when one exists; the coroutine resets
	/// the stored value from its allowActivation argument when it starts.
	/// </summary>
	public bool allowSceneActivation
	{
		get {return allowSceneActivation_;}
		set 
		{
			allowSceneActivation_ = value;
			if (ao != null)
				ao.allowSceneActivation = value;
		}
	}

	bool loadingMenuNow;
	DataProvider dataProvider = new DataProvider();
	
	IEnumerator LoadSceneCoroutine(object scene, bool allowActivation = true)
	{
		if (loadingMenuNow)
		{
			MenuManager.Instance().ShowMenu("LoadingMenu",false, dataProvider, true, true);
			loadingMenuShowed = true;
		}
		
		allowSceneActivation_ = allowActivation;
		
		ao = null;
		
		if (scene.GetType() == typeof(String))
		{
			string sceneName = (string)scene;
			ao = SceneManager.LoadSceneAsync(sceneName);
            Debug.Log("Loading " + sceneName);
        }
		else if (scene.GetType() == typeof(int))
		{
			int sceneIndex = (int)scene;
			ao = SceneManager.LoadSceneAsync(sceneIndex);
            Debug.Log("Loading " + sceneIndex);
        }
        else
		{
			yield break;
		}
		
		if (ao == null) yield break;
		
		ao.allowSceneActivation = allowSceneActivation_;
		while (!ao.isDone)
        {
			float p = ao.progress;
			
			progress = p;
			
			// Applies only to activating loads whose menu is not yet shown: after 0.5 s, progress
			// divided by elapsed seconds is checked. For example, progress 0.6 at 0.8 s gives
			// 0.75, which is below 5, so the menu appears.
			if (allowActivation && !loadingMenuShowed)
			{
				float timeSpent = (Time.realtimeSinceStartup - startTime);
				if (timeSpent > 0.5f)
				{
					if (progress / timeSpent < 5.0f)
					{
						MenuManager.Instance().ShowMenu("LoadingMenu",false, dataProvider, true, true);
						loadingMenuShowed = true;
					}
				}
			}
			
  			yield return null;
        }
	}
	
	/// <summary>
	/// Assigned to dataProvider.GetData, so the loading menu reads the latest polled progress.
	/// </summary>
	public float ProgressProvider() {return progress;}
}
