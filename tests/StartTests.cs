/*
 * Plays the single-player flow through the Play harness: the main menu's music, debug flags and
 * Play target, the intro's camera pan and characters, the tutorial driven by taps, the outro's
 * timed chain, and sound switches kept across launches. Tests set MyPlayerPrefs values and scene
 * flags after Play.Start but before the first Frame, since the scenes read them on that frame.
 * Each Wait brackets a scripted event, so changing a scene's timings moves these checks.
 */
using DragonBones;
using UnityEngine;
using Xunit;
using V = MyPlayerPrefs.Variables;

// The main menu, intro, tutorial, outro and sound switches as the host builds them.
public class StartTests {

	static void Taps(int n) {
		for (int i = 0; i < n; i++)
			Play.Tap();
	}

	[Fact]
	public void MainMenuPlaysMusicShowsEarnedButtonsAndPlayGoesToIntroOrMap() {
		Play.Start("FirstScene");
		FirstScene menu = Play.Get<FirstScene>("FirstScene");
		// Set before the first frame, getMoney makes the menu's start grant a balance of 2000.
		menu.getMoney = true;
		Play.Frame();
		Assert.True(MusicPlayer.Instance().IsPlaying(menu.audio));
		Assert.Equal(2000, MyPlayerPrefs.GetValue<int>(V.Balance));
		// With the tutorial not yet passed, the Intro and Outro buttons stay hidden and Play goes
		// to Intro; with both flags set, Play goes to LevelSelect.
		Assert.False(Play.Active("Intro") || Play.Active("Outro"));
		Play.Click("Play");
		Play.Wait(0.2f);
		Assert.Equal("Intro", Play.Scene);

		Play.Start("FirstScene");
		MyPlayerPrefs.SetValue(V.IsTutorialPassed, true);
		MyPlayerPrefs.SetValue(V.IsOutroAvaliable, true);
		Play.Frame();
		Assert.True(Play.Active("Intro") && Play.Active("Outro"));
		Play.Click("Play");
		Play.Wait(0.2f);
		Assert.Equal("LevelSelect", Play.Scene);

		Play.Start("FirstScene");
		MyPlayerPrefs.SetValue(V.Balance, 50);
		// deleteAll clears every pref when the menu starts, including the balance just set.
		Play.Get<FirstScene>("FirstScene").deleteAll = true;
		Play.Frame();
		Assert.False(PlayerPrefs.HasKey("StoredBalance"));
	}

	[Fact]
	public void IntroPansWithTheMusicPlaysTheCharactersThenFadesToTutorialOrSkipsToTheMap() {
		Play.Start("Intro");
		Transform cam = Play.Get<Camera>("Main Camera").transform;
		Play.Wait(3);
		// The camera pans steadily, lying between x 5 and 7 after 3 s and at 12, to 3 decimals,
		// after 6 s.
		Assert.InRange(cam.position.x, 5, 7);
		Play.Wait(3);
		Assert.Equal(12, cam.position.x, 3);
		Play.Wait(6);
		Assert.Equal("jump", Play.Get<UnityArmatureComponent>("Mole").animation.lastAnimationName);
		Assert.Equal("whistle", Play.Get<UnityArmatureComponent>("Teapot").animation.lastAnimationName);
		Play.Wait(1);
		// The Black fade is partly opaque midway, then Tutorial follows because it has not been
		// passed.
		Assert.InRange(Play.Get<UnityEngine.UI.Image>("Black").color.a, 0.2f, 0.8f);
		Play.Wait(1.2f);
		Assert.Equal("Tutorial", Play.Scene);

		Play.Start("Intro");
		MyPlayerPrefs.SetValue(V.IsTutorialPassed, true);
		Play.Wait(1);
		// With the tutorial passed, Skip leads to LevelSelect: still Intro at 1.9 s after the
		// click, LevelSelect by 2.1 s.
		Play.Click("Skip");
		Play.Wait(1.9f);
		Assert.Equal("Intro", Play.Scene);
		Play.Wait(0.2f);
		Assert.Equal("LevelSelect", Play.Scene);
	}

	[Fact]
	public void TutorialPlaysThroughByTapsAndDeathRestartsWithoutTheIntro() {
		Play.Start("Tutorial");
		Worm worm = Play.Get<Worm>("Worm");
		// Six taps clear lblTapToGo; at lblBend the game stops at timeScale 0 until a tap bends
		// the worm.
		Taps(6);
		Assert.False(Play.Active("lblTapToGo"));
		Play.Wait(6);
		Assert.True(Play.Active("lblBend"));
		Assert.Equal(0, Time.timeScale);
		Play.Tap();
		Assert.True(worm.IsBended());
		Play.Wait(1.2f);
		Assert.True(Play.Active("lblCrawl") && worm.gameObject.activeSelf);
		// These 39 taps carry the worm past the mole, which is then hidden, and 24 more reach
		// Congrats, which marks the tutorial passed.
		Taps(39);
		Play.Wait(1.1f);
		Assert.False(Play.Active("Mole"));
		Taps(24);
		Assert.True(Play.Active("Congrats"));
		Assert.True(MyPlayerPrefs.GetValue<bool>(V.IsTutorialPassed));
		Play.Click("LetsWorm");
		Play.Wait(0.2f);
		Assert.Equal("LevelSelect", Play.Scene);

		// Waiting unbent after the first bullet: the next one kills, and the reload starts at the mole.
		Play.Start("Tutorial");
		Taps(6);
		Play.Wait(6);
		Play.Tap();
		Play.Wait(1.2f);
		Play.Tap();
		Play.Wait(6);
		Assert.False(Play.Active("Worm"));
		Play.Wait(3);
		// After the reload BeginTrigger is already off, so the first tap resumes with the mole
		// shooting.
		Assert.Equal(5.5f, Play.Get<Worm>("Worm").transform.position.x);
		Play.Tap();
		Play.Frame();
		Assert.False(Play.Active("BeginTrigger"));
		Assert.Equal("shoot", Play.Get<UnityArmatureComponent>("Mole").animation.lastAnimationName);
	}

	[Fact]
	public void OutroOnceUnlockedPlaysItsChainThenFirstSceneAndSkipFades() {
		Play.Start("FirstScene");
		MyPlayerPrefs.SetValue(V.IsOutroAvaliable, true);
		Play.Frame();
		Play.Click("Outro");
		Play.Wait(0.1f);
		Assert.Equal("Outro", Play.Scene);
		Play.Wait(5.2f);
		// Worm at x 5 by 5.3 s; by 12.5 s the duck flies, the left mole waves, the camera size is
		// 8 and Skip is hidden; FirstScene comes between 17.9 and 18.3 s.
		Assert.Equal(5, Play.Get<Transform>("Worm").position.x, 3);
		Play.Wait(7.2f);
		Assert.Equal("fly", Play.Get<UnityArmatureComponent>("Duck").animation.lastAnimationName);
		Assert.Equal("wave", Play.Get<UnityArmatureComponent>("LeftMole").animation.lastAnimationName);
		Assert.Equal(8, Play.Get<Camera>("Main Camera").orthographicSize, 3);
		Assert.False(Play.Active("Skip"));
		Play.Wait(5.4f);
		Assert.Equal("Outro", Play.Scene);
		Play.Wait(0.4f);
		Assert.Equal("FirstScene", Play.Scene);

		Play.Start("Outro");
		Play.Wait(1);
		Play.Click("Skip");
		// Skip hides itself at once, and FirstScene follows within 4.1 s.
		Assert.False(Play.Active("Skip"));
		Play.Wait(4.1f);
		Assert.Equal("FirstScene", Play.Scene);
	}

	// A new launch that keeps the prefs file of the last one.
	[Fact]
	public void SwitchesMuteAndStayMutedOnTheNextRun() {
		// Both runs use this one prefs file, so the second Play.Start reads what the first saved.
		string prefs = System.IO.Path.GetTempFileName();
		Play.Start("FirstScene", prefs);
		Play.Frame();
		AudioSource music = MusicPlayer.Instance().GetComponent<AudioSource>();
		Play.Click("Music");
		Play.Click("Sound");
		Assert.Equal(0, music.volume);
		Assert.Equal("musicOff", Play.Get<UnityEngine.UI.Image>("Music").sprite.name);

		Play.Start("FirstScene", prefs);
		Play.Frame();
		Assert.Equal(0, MusicPlayer.Instance().GetComponent<AudioSource>().volume);
		// A new SFX channel starts muted, and turning Music back on restores its volume to 1 while
		// sound stays off.
		Assert.Equal(0, SFXPlayer.Instance().Play(SFXLibrary.instance.yesSFX).volume);
		Assert.Equal("soundOff", Play.Get<UnityEngine.UI.Image>("Sound").sprite.name);
		Play.Click("Music");
		Assert.Equal(1, MusicPlayer.Instance().GetComponent<AudioSource>().volume);
	}
}
