/*
 * Plays the intro cut-scene: music starts, the camera glides to endPos, then timed character
 * animations run and the screen fades to black before loading the tutorial or level select. Skip
 * starts the fade early, and the blacking flag keeps the fade from running twice.
 */
using UnityEngine;
using System.Collections;
using DragonBones;
using UnityEngine.UI;
using DG.Tweening;

public class Intro : MonoBehaviour
{
	public Transform cam, endPos;
	public UnityArmatureComponent teapot;
	public UnityArmatureComponent mole;
	public Image black;
	public AudioClip music;
	private AudioSource audio;

	private Vector3 vel;

	private	bool blacking = false;

	private float time = 6.85f;
	private float delay = 1f;
	// Use this for initialization
	void Start ()
	{
		MonoSingleton<MusicPlayer>.Instance().StopAll();
		audio = MonoSingleton<MusicPlayer>.Instance().Play(music, false, false, 1f);
		Vector3 dist = endPos.position - cam.position;
		// Speed is distance over time minus delay, which is 5.85 seconds, so the camera reaches
		// endPos as the glide ends.
		vel = dist.normalized * dist.magnitude / (time - delay);
		teapot.animation.Play(teapot.animation.animationNames[0], -1);
		mole.animation.Play(mole.animation.animationNames[0], -1);
		StartCoroutine (Job ());
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Skip()
	{
		if (!blacking)
			StartCoroutine(FadeToBlack());
	}
	IEnumerator Job()
	{
		float t = time - delay;
		while (t > 0) {
			t -= Time.deltaTime;
			cam.Translate(vel * Time.deltaTime);
			yield return null;
		}
		cam.position = endPos.position;
		Debug.Log("Audio " + audio.time);
		// Re-syncs with the music: if audio.time is 6.0, the wait is 1 - 0.15 = 0.85, so the next
		// animation starts 6.85 seconds into the track.
		t = delay - (audio.time - (time - delay));
		yield return new WaitForSeconds (t);
		mole.animation.Play(mole.animation.animationNames[1], 1);
		yield return new WaitForSeconds (3);
		teapot.animation.Play(teapot.animation.animationNames[1], -1);
		Debug.Log("Audio " + audio.time);
		yield return new WaitForSeconds (2);
		if (!blacking) {
			yield return FadeToBlack();
		}
	}

	IEnumerator FadeToBlack()
	{
		blacking = true;
		float time = 0;
		// Alpha rises 0.5 per second, so the fade takes two seconds before the scene loads.
		while (time < 1) {
			time += .5f * Time.deltaTime;
			if (time > 1)
				time = 1;
			Color c = black.color;
			c.a = time;
			black.color = c;
			yield return null;
		}
		bool tutorial = !MyPlayerPrefs.GetValue<bool> (MyPlayerPrefs.Variables.IsTutorialPassed);
		if (tutorial) {
			SceneLoader.Load("Tutorial");
		} else {
			SceneLoader.Load("LevelSelect");
		}
	}
}
