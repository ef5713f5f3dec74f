/*
 * Checks, through the Play harness, when scene loads show the loading menu, how MyPlayerPrefs
 * keeps each value beside a check key and returns the given default when that value was altered or
 * has another type, and how SFXPlayer hands out, restarts and mutes its channels. Each test starts
 * fresh with Play.Start and then moves frames or seconds on before it asserts, so the assertions
 * depend on those waits.
 */
using UnityEngine;
using Xunit;
using V = MyPlayerPrefs.Variables;

// The loading menu and saved progress; the rules of SceneLoader, MyPlayerPrefs and SFXPlayer.
public class LoadSaveTests {

	/// <summary>
	/// True while a LoadingMenu object exists; tests read it one frame after a load starts, once
	/// the menu has had a frame to appear.
	/// </summary>
	static bool Loading => Object.FindObjectOfType<LoadingMenu>() != null;

	[Fact]
	public void LoadingMenuShowsForAnAskedForLoadAndIsGoneAfter() {
		Play.Start("FirstScene");
		Play.Frame();
		// Passing true asks for the loading menu; the index load further down leaves this argument
		// out and shows none.
		SceneLoader.Load("Intro", true);
		Play.Frame();
		Assert.True(Loading);
		Play.Wait(0.2f);
		Assert.Equal("Intro", Play.Scene);
		Assert.False(Loading);
	}

	[Fact]
	public void SceneLoaderTakesNamesAndIndexesOnlyAndPreloadHoldsTheScene() {
		Play.Start("FirstScene");
		Play.Frame();
		// A float is neither a name nor an index, so this load changes nothing and Preload returns
		// null for it.
		SceneLoader.Load(2.0f);
		Assert.Null(SceneLoader.Preload(2.0f));
		// Preload loads Outro without switching to it: a second later the scene is still
		// FirstScene, and it switches only once allowSceneActivation is set.
		SceneLoader loader = SceneLoader.Preload("Outro");
		Play.Wait(1);
		Assert.Equal("FirstScene", Play.Scene);
		Assert.False(Loading);
		loader.allowSceneActivation = true;
		Play.Wait(0.1f);
		Assert.Equal("Outro", Play.Scene);

		// Index 2 reaches Intro, as the assertion after the wait shows.
		SceneLoader.Load(2);
		Play.Frame();
		Assert.False(Loading);
		Play.Wait(0.2f);
		Assert.Equal("Intro", Play.Scene);
	}

	[Fact]
	public void AnEditedSavedValueFallsBackToItsDefaultInTheMenu() {
		Play.Start("FirstScene");
		MyPlayerPrefs.SetValue(V.IsTutorialPassed, true);
		MyPlayerPrefs.SetValue(V.IsOutroAvaliable, false);
		// Writing the raw string leaves its check key stale, so the value counts as altered: the
		// menu hides Outro and the stored string is rewritten to the default's "0".
		PlayerPrefs.SetString("StoredIsOutroAvaliable", "1");
		Play.Frame();
		Assert.True(Play.Active("Intro"));
		Assert.False(Play.Active("Outro"));
		Assert.Equal("0", PlayerPrefs.GetString("StoredIsOutroAvaliable"));
	}

	[Fact]
	public void PlayerPrefsValuesKeepTheirCheckAndBadOnesGiveTheDefault() {
		Play.Start("FirstScene");
		// Reading with a default writes that default when the key is missing, so HasKey turns true
		// after the first GetValue.
		Assert.False(MyPlayerPrefs.HasKey(V.Lives));
		Assert.Equal(30, MyPlayerPrefs.GetValue(V.Lives, 30));
		Assert.True(MyPlayerPrefs.HasKey(V.Lives));
		MyPlayerPrefs.SetValue(V.Lives, 12);
		Assert.Equal(12, MyPlayerPrefs.GetValue(V.Lives, 30));
		// The third argument becomes part of the key, and the same one must be given to read the
		// value back.
		MyPlayerPrefs.SetValue(V.BestTime, 2.5f, "7");
		Assert.Equal(2.5f, MyPlayerPrefs.GetValue(V.BestTime, 0f, "7"));

		MyPlayerPrefs.SetValue(V.Balance, "abc");
		Assert.Equal("abc", MyPlayerPrefs.GetValue(V.Balance, ""));
		// Reading the stored "abc" as an int gives the default 7 and also stores 7 in its place.
		Assert.Equal(7, MyPlayerPrefs.GetValue(V.Balance, 7));
		Assert.Equal("7", PlayerPrefs.GetString("StoredBalance"));
		MyPlayerPrefs.SetValue(V.IsMapShowed, "x");
		Assert.True(MyPlayerPrefs.GetValue(V.IsMapShowed, true));

		// Removing only the hash key is enough to make HasKey false, while DeleteKey removes both
		// keys.
		PlayerPrefs.DeleteKey("HashBalance");
		Assert.False(MyPlayerPrefs.HasKey(V.Balance));
		MyPlayerPrefs.DeleteKey(V.Lives);
		Assert.False(PlayerPrefs.HasKey("StoredLives") || PlayerPrefs.HasKey("HashLives"));
	}

	[Fact]
	public void SfxPlayerAddsAChannelWhenAllAreBusyRestartsTheSameOneAndMutesKeepingVolumes() {
		Play.Start("FirstScene");
		Play.Frame();
		SFXPlayer sfx = SFXPlayer.Instance();
		AudioClip a = SFXLibrary.instance.yesSFX, b = SFXLibrary.instance.noSFX;
		MyAudioSource first = sfx.Play(a, false, false, 0.5f);
		Play.Wait(0.1f);
		// First is still playing, so b is given a channel of its own.
		MyAudioSource second = sfx.Play(b);
		Assert.NotSame(first, second);
		// With true as the third argument the channel already holding clip a is returned and plays
		// again, rather than a free one being taken.
		Assert.Same(first, sfx.Play(a, false, true, 0.8f));
		Assert.True(first.isPlaying);
		Play.Wait(0.4f);
		// Once the clips have ended a free channel is reused, so still only two exist.
		Assert.Same(second, sfx.Play(a));
		Assert.Equal(2, sfx.GetComponentsInChildren<MyAudioSource>().Length);

		// Off sets every channel to volume 0, including ones started later, and stores 1 under
		// sfxOffOn; On restores each channel's asked-for volume, 0.6 or 1 here, and stores 0.
		sfx.Off();
		Assert.Equal(0, second.volume);
		MyAudioSource muted = sfx.Play(b, false, false, 0.6f);
		Assert.Equal(0, muted.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("sfxOffOn"));
		sfx.On();
		Assert.Equal(0.6f, muted.volume);
		Assert.Equal(1, second.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("sfxOffOn"));
	}
}
