/*
 * Drives the LeaderBoard scene against a test server reached through Server.Ask query strings. The
 * tests cover the top list and the player's place, nickname changes, unreported and added scores,
 * and what the board shows while Server.Down keeps the server unreachable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LeaderBoardTests {

	[Fact]
	public void BestPlayersAndYourPlaceAreListedAndPlaySearchesThenLoadsLevelOne() {
		// A known top score is placed first so Place1's text can be predicted.
		Server.Ask("action=set_score&name=Champion&count=9000");
		Play.Start("LeaderBoard");
		Assert.Equal("Connecting to server", Play.Text("lblYourPlace"));
		Play.Wait(0.1f);
		string me = PlayerPrefs.GetString("Nickname");
		Assert.StartsWith("Player", me);
		Assert.Equal("1. Champion\t\t9000", Play.Text("Place1"));
		string[] rating = Server.Ask("action=rating&name=" + me).Split(';');
		// The expected place is the first ';'-separated field of the server's rating reply for
		// this nickname.
		Assert.Equal(rating[0] + ". " + me + "\t\t0", Play.Text("lblYourPlace"));
		Play.Click("Nickname");
		Play.Get<UnityEngine.UI.InputField>("Nickname").TypeAndEnd("Champion");
		Play.Wait(0.1f);
		// A taken name is refused and the generated nickname is kept, both in the saved prefs and
		// in the board.
		Assert.Equal("Name Champion exists. Name changed to " + me, Play.Text("lblCaution"));
		Assert.Equal(me, PlayerPrefs.GetString("Nickname"));
		Server.Down(() => {
			Play.Click("Nickname");
			Play.Get<UnityEngine.UI.InputField>("Nickname").TypeAndEnd("Wormy");
			Play.Wait(0.1f);
		});
		Assert.Equal("Network problem", Play.Text("lblCaution"));
		Assert.Equal(me, PlayerPrefs.GetString("Nickname"));
		Assert.Equal(me, GameCore.LeaderBoard.LeaderBoard.instance.myName);

		Play.Click("Play");
		Assert.False(Play.Active("pnlMain"));
		Assert.StartsWith("Waiting for other players...", Play.Text("lblSearching"));
		Play.Wait(1);
		Assert.Equal("FirstScene", Play.Scene);
	}

	[Fact]
	public void UnreportedAddedAndSetScoresReachTheServerUnderTheEscapedName() {
		Play.Start(null);
		PlayerPrefs.SetString("Nickname", "Al & Bo");
		PlayerPrefs.SetInt("UnreportedScore", 7);
		SceneManager.LoadScene("LeaderBoard");
		Play.Wait(0.1f);
		// The ampersand must reach the server escaped as %26; the unreported 7 is sent on load and
		// then cleared.
		Assert.Equal("7", Server.Ask("action=get_score&name=Al %26 Bo"));
		Assert.Equal(0, PlayerPrefs.GetInt("UnreportedScore"));
		Play.Click("AddScore");
		Play.Wait(0.1f);
		// AddScore adds 10 to the 7 sent on load; SetScore replaces the total with 100.
		Assert.Equal("17", Server.Ask("action=get_score&name=Al %26 Bo"));
		Play.Click("SetScore");
		Play.Wait(0.1f);
		Assert.Equal("100", Server.Ask("action=get_score&name=Al %26 Bo"));
	}

	[Fact]
	public void WithoutTheServerANickIsMadeLocallyAndTheBoardSaysConnectionProblem() {
		Server.Down(() => {
			Play.Start("LeaderBoard");
			Play.Wait(0.1f);
			Assert.Equal("Connection problem", Play.Text("lblYourPlace"));
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("Nickname")));
			Play.Click("Play");
			Play.Wait(1);
			Assert.Equal("FirstScene", Play.Scene);
		});
		// A nickname made while the server is down is never registered with it.
		Assert.False(Server.Knows(PlayerPrefs.GetString("Nickname")));
	}
}
