/*
 * Starts the shared game server, then plays through the multiplayer menu and race: the opponent
 * search, lives and prize accounting, the countdown, respawns after death, the bot's run to the
 * flag, and an exception thrown by a button. Server.Ask sends a query straight to the GameServer;
 * tests use it to add players with action=user or to rename them. The gameKey set on
 * PseudoMultiPlayer picks which game's players become opponents, so each test uses its own game
 * name to keep its players apart.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game server stand-in of every test, started before any test runs and set as the process's
// http_proxy (the WWW stand-in's HttpClient reads it once, at its first request).
static class Server {
	/// <summary>
	/// One instance for every test class; Down stops and restarts this same server.
	/// </summary>
	public static GameServer S;

	[ModuleInitializer]
	internal static void Init() {
		S = new GameServer(0);
		S.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + S.Port);
	}

	public static string Ask(string query, string game = "Test") => S.Answer("game=" + game + "&" + query);

	/// <summary>
	/// Escaping keeps names with &amp; or spaces as one query value; any answer starting with
	/// "error" counts as an unknown name.
	/// </summary>
	public static bool Knows(string name, string game = "Test") => !Ask("action=rating&name=" + Uri.EscapeDataString(name), game).StartsWith("error");

	// Runs the action while connections to the server are refused.
	public static void Down(Action action) {
		S.Stop();
		// The finally block restarts the server even when an assertion inside fails, so later
		// tests can still reach it.
		try { action(); } finally { S.Start(); }
	}
}

public class RaceTests {

	/// <summary>
	/// With fresh prefs the defaults of 30 lives and 0 balance apply, so entering one race leaves
	/// 29.
	/// </summary>
	static int Lives => MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives, 30);
	static int Balance => MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance, 0);

	// From the menu into the race, opponents drawn from the server's players of that game.
	static void EnterRace(string game) {
		Play.Start("MultiplayerMenu");
		// Set before the menu's wait, so the search looks among that game's players.
		PseudoMultiPlayer.Instance().gameKey = game;
		Play.Wait(0.5f);
		Play.Click("Play");
		Play.Frame();
		// lblLoading shows one frame after Play, while the opponent search and the load run.
		Assert.True(Play.Active("lblLoading"));
		Play.Wait(0.5f);
		Assert.Equal("MultiplayerLevel", Play.Scene);
	}

	[Fact]
	public void MenuPlayFindsAnOpponentAndLoadsTheRaceExitLeaves() {
		// With no other player the search ends, and Play can be pressed again.
		Play.Start("MultiplayerMenu");
		PseudoMultiPlayer.Instance().gameKey = "Alone";
		Play.Wait(0.5f);
		Play.Click("Play");
		Play.Wait(0.5f);
		// The game Alone has no players yet, so the search ends back in the menu; once Rival is
		// added, Play reaches the race.
		Assert.Equal("MultiplayerMenu", Play.Scene);
		Server.Ask("action=user&name=Rival", "Alone");
		Play.Click("Play");
		Play.Wait(0.5f);
		Assert.Equal("MultiplayerLevel", Play.Scene);

		Server.Ask("action=user&name=Rival", "Menu");
		EnterRace("Menu");
		Assert.Equal("Rival", Play.Text("BotName"));
		Play.Click("Pause");
		Assert.Equal("Pause", Play.Text("lblCongrats"));
		// Exit from the pause menu returns to the multiplayer menu, and that menu's own Exit goes
		// on to LevelSelect.
		Play.Click("Exit");
		Assert.Equal("MultiplayerMenu", Play.Scene);
		Play.Click("Exit");
		Play.Frame();
		Assert.Equal("LevelSelect", Play.Scene);
	}

	[Fact]
	public void RaceCostsALifeCountsDownAndAWinPaysTwentyAndX2OnceMoreThenRestartFindsANewOpponent() {
		Server.Ask("action=user&name=Rival", "Win");
		EnterRace("Win");
		Assert.Equal(29, Lives);
		Worm player = Play.Get<Worm>("Player");
		// Waits up to 200 frames for the countdown to appear, then one more before checking the
		// start position of 1.25.
		for (int i = 0; i < 200 && !Play.Active("CountDown"); i++)
			Play.Frame();
		Play.Frame();
		Assert.Equal(1.25f, player.transform.position.x);
		Assert.Equal("3", Play.Text("lblCountDown"));
		// Counting starts at 3, shows 1 after 2.5 s and Go! 0.8 s later with control still off,
		// then hides and gives control back.
		Play.Wait(2.5f);
		Assert.Equal("1", Play.Text("lblCountDown"));
		Play.Wait(0.8f);
		Assert.Equal("Go!", Play.Text("lblCountDown"));
		Assert.True(player.disableControl);
		Play.Wait(0.4f);
		Assert.False(Play.Active("CountDown"));
		Assert.False(player.disableControl);

		// Immortal lets taps alone carry the player to the flag; the 500-tap bound ends a race
		// that never finishes.
		player.immortal = true;
		for (int i = 0; i < 500 && !Play.Active("Menu"); i++)
			Play.Tap();
		Assert.Equal("You win!", Play.Text("lblCongrats"));
		Assert.Equal("+20", Play.Text("lblPrize"));
		// A win pays 20; X2 pays 20 more just once, shows +40 and hides its button, leaving 40.
		Assert.Equal(20, Balance);
		Play.Click("X2");
		Assert.Equal("+40", Play.Text("lblPrize2"));
		Assert.False(Play.Active("X2"));
		Assert.Equal(40, Balance);

		// Renaming the rival on the server shows that Restart searches again instead of reusing
		// the last opponent; it also costs another life, leaving 28.
		Server.Ask("action=change_name&old_name=Rival&new_name=Rival2", "Win");
		Play.Click("Restart");
		Play.Wait(0.5f);
		Assert.Equal("Rival2", Play.Text("BotName"));
		Assert.Equal(28, Lives);
	}

	[Fact]
	public void NoLifeRefusesTheRaceAndDeathsRespawnFiveBackNeverBehindTheStart() {
		Play.Start("MultiplayerLevel");
		// With 0 lives the race sends the player to LevelSelect and takes no life.
		MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.Lives, 0);
		Play.Wait(0.5f);
		Assert.Equal("LevelSelect", Play.Scene);
		Assert.Equal(0, Lives);

		Play.Start("MultiplayerLevel");
		Play.Wait(2.3f);
		Worm player = Play.Get<Worm>("Player"), bot = Play.Get<Worm>("Bot");
		Assert.True(player.isBent);
		player.transform.position = new Vector3(3, 2, 0);
		// Five back from x 3 would land behind the start, so the respawn stops at the start
		// position.
		player.Die();
		Assert.Equal(1.5f, player.transform.position.x); // the start, one step on for a bent worm
		Assert.True(player.gameObject.activeSelf);
		Play.Wait(2.1f);
		player.transform.position = new Vector3(10, 2, 0);
		player.Die();
		// From x 10, five back gives 5; this second death makes lblDeath 2.
		Assert.Equal(5, player.transform.position.x);
		Assert.Equal("2", Play.Text("lblDeath"));
		bot.Die();
		// The bot's deaths are counted apart from the player's.
		Assert.Equal("1", Play.Text("lblDeathEnemy"));
	}

	[Fact]
	public void AButtonsExceptionIsLoggedAndPlayGoesOn() {
		Play.Start("MultiplayerLevel"); // not from the menu: Restart has no server client to ask
		Play.Wait(0.5f);
		// Play.Log returns what was logged while the action ran; the Exit click after it shows the
		// buttons still work.
		Assert.Contains("NullReferenceException", Play.Log(() => { Play.Click("Pause"); Play.Click("Restart"); }));
		Play.Click("Exit");
		Assert.Equal("MultiplayerMenu", Play.Scene);
	}

	[Fact]
	public void TheBotReachesTheFlagUnharmedAndTheLaterPlayerLosesWithoutPrize() {
		Play.Start("MultiplayerLevel");
		UnityEngine.Random.InitState(10); // a course whose axes and spikes strike as the bot comes
		Play.Frame();
		WormBot bot = Play.Get<WormBot>("Bot");
		// With stupidity 0 the bot should pass every obstacle, as the death count of 0 below
		// checks.
		bot.stupidity = 0;
		Play.Wait(1);
		Flag flag = Play.Get<Flag>("Flag");
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<MultiplayerBlock>().Length);
		Assert.Equal(flag.transform.position.x, bot.targetDist);
		// Gives the bot up to 120 s; it disables itself on reaching its target.
		for (int i = 0; i < 120 && bot.enabled; i++)
			Play.Wait(1);
		Assert.False(bot.enabled);
		Assert.Equal("0", Play.Text("lblDeathEnemy"));
		Assert.True(bot.transform.position.x > flag.transform.position.x - 1);
		// The bot finishing first leaves the player in place 2.
		Assert.Equal("2", Play.Text("lblPlace"));

		Worm player = Play.Get<Worm>("Player");
		player.immortal = true;
		// Reaching the flag after the bot gives You lose!, the lblNextTimeLucky label, no X2
		// button and no prize.
		player.transform.position = new Vector3(flag.transform.position.x - 1, 2, 0);
		for (int i = 0; i < 300 && !Play.Active("Menu"); i++)
			Play.Tap();
		Assert.Equal("You lose!", Play.Text("lblCongrats"));
		Assert.True(Play.Active("lblNextTimeLucky"));
		Assert.False(Play.Active("X2"));
		Assert.Equal(0, Balance);
	}
}
