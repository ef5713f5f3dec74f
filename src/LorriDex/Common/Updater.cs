/*
 * Runs a callback from the per-frame Update of a GameObject that persists across scenes, either
 * every frame or once every Period seconds. CreateUpdater builds the object and attaches the
 * callback, and timer holds the countdown to the next call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorriDex.Common
{
	public class Updater : MonoBehaviour
	{
		public delegate void UpdateMethod();

		//===Fields===
		private UpdateMethod        updateMethod;
		private float               timer;
		private float               period;

		//===Properties===
		public float Period
		{
			get {return period;}
			set
			{
				// Shifts the running countdown by the change in period: raising the period from 1
				// to 3 with 0.4 s left leaves 2.4 s.
				timer += value - period;
				period = value;
			}
		}

		//===Methods===
		public void SetUpdateMethod(UpdateMethod method, float period = 0f)
		{
			updateMethod = method;
			Period = period;
		}

		void Start()
		{
			SceneManager.sceneLoaded += OnLevelLoaded;
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			if (updateMethod != null)
			{
				if (period > 0f)
				{
					timer -= Time.deltaTime;
					if (timer <= 0f)
					{
						updateMethod();
						// The countdown restarts from the full period, so any time by which it
						// overshot zero in that frame is dropped.
						timer = period;
					}
				}
				else
					updateMethod();
			}
		}

		void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnLevelLoaded;
		}

		void OnLevelLoaded(Scene scene, LoadSceneMode mode)
		{
		}

		public void ExecuteNow()
		{
			if (updateMethod != null)
				updateMethod();
		}

		public static Updater CreateUpdater(UpdateMethod method, string uName = "", float period = 0f)
		{
			if (uName == string.Empty)
				uName = "Updater";
			GameObject go = new GameObject(uName);
			go.AddComponent(typeof(Updater));
			Updater updater = go.GetComponent<Updater>();
			updater.SetUpdateMethod(method, period);
			return updater;
		}
	}
}
