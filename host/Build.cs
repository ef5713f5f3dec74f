// The host's side of a scene file: small helpers that make objects, placeholder art and wired
// buttons the way the editor would have saved them.
using System.Collections.Generic;
using DragonBones;
using LorriDex.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build {

	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component {
		return Go(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// A UI object: a RectTransform at (x, y).
	/// </summary>
	public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
		return go;
	}

	/// <summary>
	/// A blank placeholder sprite of w x h pixels, 100 pixels a unit.
	/// </summary>
	public static Sprite Sprite(int w = 100, int h = 100) {
		return UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
	}

	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>
	/// A silent placeholder clip of that length: one asset a name, the same in every scene.
	/// </summary>
	public static AudioClip Clip(string name, float seconds = 1) {
		if (!clips.TryGetValue(name, out AudioClip clip))
			clips[name] = clip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
		return clip;
	}

	public static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0, int w = 100, int h = 100) {
		SpriteRenderer sr = Add<SpriteRenderer>(name, parent, x, y);
		sr.sprite = Sprite(w, h);
		return sr;
	}

	public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0) {
		Text t = Ui(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent, float x = 0, float y = 0) {
		Image img = Ui(name, parent, x, y).AddComponent<Image>();
		img.sprite = Sprite();
		return img;
	}

	/// <summary>
	/// A button with its image; each action is an onClick listener as the inspector would list it.
	/// </summary>
	public static Button Button(string name, Transform parent, params UnityAction[] onClick) {
		Button b = Image(name, parent).gameObject.AddComponent<Button>();
		foreach (UnityAction a in onClick)
			b.onClick.AddListener(a);
		return b;
	}

	/// <summary>
	/// A button covering the whole screen: a tap anywhere presses it.
	/// </summary>
	public static Button TouchArea(string name, Transform parent, params UnityAction[] onClick) {
		Button b = Button(name, parent, onClick);
		((RectTransform)b.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		return b;
	}

	public static SuperButton SuperButton(string name, Transform parent, params UnityAction[] onClick) {
		SuperButton b = Image(name, parent).gameObject.AddComponent<SuperButton>();
		b.onClick = new UnityEvent();
		foreach (UnityAction a in onClick)
			b.onClick.AddListener(a);
		return b;
	}

	public static UnityArmatureComponent Armature(string name, Transform parent, float x, float y, params (string name, float length)[] anims) {
		UnityArmatureComponent a = Add<UnityArmatureComponent>(name, parent, x, y);
		a.SetAnimations(anims);
		return a;
	}

	/// <summary>
	/// What every scene holds: its sound library, and the menu manager with the loading menu prefab
	/// the first time (it lives on through the loads).
	/// </summary>
	public static void Common() {
		SFXLibrary lib = Add<SFXLibrary>("SFXLibrary");
		lib.axeSFX = new List<AudioClip> { Clip("axe1"), Clip("axe2"), Clip("axe3"), Clip("axe4") };
		lib.craneSFX = new List<AudioClip> { Clip("crane") };
		lib.spikesSFX = new List<AudioClip> { Clip("spikes") };
		lib.cargoSFX = new List<AudioClip> { Clip("cargo1"), Clip("cargo2"), Clip("cargo3"), Clip("cargo4"), Clip("cargo5"), Clip("cargo6") };
		lib.tapSFX = new List<AudioClip> { Clip("tap1", 0.2f), Clip("tap2", 0.2f) };
		lib.noSFX = Clip("no", 0.3f);
		lib.yesSFX = Clip("yes", 0.3f);
		lib.questionSFX = Clip("question", 0.3f);
		lib.buySFX = Clip("buy", 0.5f);
		lib.wormDeath = Clip("wormDeath");
		lib.flagUp = Clip("flagUp");
		lib.win = Clip("win", 2);
		lib.movingStone = Clip("movingStone", 2);
		lib.openJar = Clip("openJar");
		lib.tankSFX = Clip("tank", 2);
		if (UnityEngine.Object.FindObjectOfType<MenuManager>() == null) {
			MenuManager manager = Add<MenuManager>("MenuManager");
			LoadingMenu loading = Ui("LoadingMenu", null).AddComponent<LoadingMenu>();
			loading.image = Image("Spinner", loading.transform).gameObject;
			Label("lblLoading", loading.transform, "Loading...");
			EngineRunner.Prefab(loading.gameObject);
			manager.menus.Add(loading);
		}
	}
}
