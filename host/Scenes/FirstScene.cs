/*
 * Builds the main menu in code: a camera at the origin, a canvas of buttons wired to a FirstScene
 * component, two toggles that each give a switch component their Image and an on and an off
 * sprite, and a Stego button that carries its own Animator and AudioSource. The other scenes also
 * place and tag their cameras through MainCam.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	/// <summary>
	/// The main menu: Play, the earned Intro and Outro buttons, the music and sound switches and the Stego.
	/// </summary>
	static void FirstScene() {
		Build.Common();
		MainCam(0, 0);
		Transform canvas = Build.Ui("Canvas", null).transform;
		FirstScene menu = Build.Add<FirstScene>("FirstScene");
		menu.audio = Build.Clip("menuMusic", 60);
		Build.Button("Play", canvas, menu.Play);
		// Only the Intro and Outro objects are stored on the menu; the Play button is built but
		// not kept.
		menu.btnIntro = Build.Button("Intro", canvas, menu.PlayIntro).gameObject;
		menu.btnOutro = Build.Button("Outro", canvas, menu.PlayOutro).gameObject;

		Button music = Build.Button("Music", canvas);
		SwitchMusic sm = music.gameObject.AddComponent<SwitchMusic>();
		sm.btn = music.GetComponent<Image>();
		sm.enabledSprite = MapSprite("musicOn");
		sm.disabledSprite = MapSprite("musicOff");
		music.onClick.AddListener(sm.Switch);
		Button sound = Build.Button("Sound", canvas);
		SwitchSFX ss = sound.gameObject.AddComponent<SwitchSFX>();
		ss.btn = sound.GetComponent<Image>();
		ss.enabledSprite = MapSprite("soundOn");
		ss.disabledSprite = MapSprite("soundOff");
		sound.onClick.AddListener(ss.Switch);

		Button stegoButton = Build.Button("Stego", canvas);
		Stego stego = stegoButton.gameObject.AddComponent<Stego>();
		stego.anim = stegoButton.gameObject.AddComponent<Animator>();
		stego.anim.AddClip(new AnimationClip { name = "idle", length = 2 });
		stego.anim.AddClip(new AnimationClip { name = "bang", length = 1 });
		stego.sound = stegoButton.gameObject.AddComponent<AudioSource>();
		stego.sound.clip = Build.Clip("roar", 1.5f);
		stegoButton.onClick.AddListener(stego.Bang);
	}

	/// <summary>
	/// The scene's main camera at (x, y), ten units back.
	/// </summary>
	static Camera MainCam(float x, float y) {
		Camera cam = Build.Add<Camera>("Main Camera", null, x, y);
		cam.transform.position = new Vector3(x, y, -10);
		// With this tag the camera is the one Camera.main returns.
		cam.gameObject.tag = "MainCamera";
		return cam;
	}
}
