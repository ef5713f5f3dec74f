/*
 * Sets up the title screen: applies the debug balance and wipe flags, starts the menu music, and
 * shows the intro and outro buttons only once the tutorial or outro has been unlocked. Its buttons
 * load the next scene.
 */
using UnityEngine;
using UnityEngine.UI;



public class FirstScene : MonoBehaviour {

	/// <summary>
	/// Static, so it survives scene reloads; DeathSeries is set to 5 only on the first Start after
	/// launch.
	/// </summary>
	static bool justLaunched = true;

	public AudioClip audio;
	public bool deleteAll;
	public bool getMoney;

	public GameObject btnIntro;
	public GameObject btnOutro;

	void Start () {
		if (getMoney) {
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance, 2000);
		}
		if (deleteAll) {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
		if (MonoSingleton<MusicPlayer>.Instance().IsPlaying(audio)==false) {
			MonoSingleton<MusicPlayer>.Instance().StopAll();
			MonoSingleton<MusicPlayer>.Instance().Play(audio,true,true);
		}
		if (justLaunched) {
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.DeathSeries, 5);
			justLaunched = false;
		}

		if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsTutorialPassed,false)) {
			btnIntro.SetActive(true);
		}
		else {
			btnIntro.SetActive(false);
		}

		if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsOutroAvaliable,false)) {
			btnOutro.SetActive(true);
		}
		else {
			btnOutro.SetActive(false);
		}
	}
	
	void Update () {
		
	}
	public void Play() {
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0,SFXLibrary.instance.tapSFX.Count)]);
		// Players who have not passed the tutorial are sent to the intro instead.
		if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsTutorialPassed,false)) {
			SceneLoader.Load("LevelSelect");
		}
		else {
			SceneLoader.Load("Intro");
		}
	}
	public void PlayIntro() {
		SceneLoader.Load("Intro");
	}

	public void PlayOutro() {
		SceneLoader.Load("Outro");
	}
}
