/*
 * Drives the multiplayer menu's nickname flow against the local game server: a first run registers
 * a generated name starting with "Player" and stores it under PMPNickName, a rename frees the old
 * server entry, taken names are refused, and with the server down a local name is used instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NicknameTests {

	static void Rename(string name) {
		Play.Click("Nickname");
		// Ending the edit submits the name; the wait lets the server request finish.
		Play.Get<InputField>("Nickname").TypeAndEnd(name);
		Play.Wait(0.1f);
	}

	[Fact]
	public void FirstRunRegistersANameWithTheServerAndARenameIsKept() {
		Play.Start("MultiplayerMenu");
		// Shown until the first registration is answered.
		Assert.Equal("Please wait...", Play.Text("lblCaution"));
		Play.Wait(0.1f);
		string name = PseudoMultiPlayer.Instance().myName;
		Assert.StartsWith("Player", name);
		Assert.True(Server.Knows(name));
		Assert.Equal(name, PlayerPrefs.GetString("PMPNickName"));

		// Another player's first run drawing the same name is given a name of its own.
		string other = null;
		// Register calls back with the name the server accepted, which differs from the one asked
		// for when that name is taken.
		PseudoMultiPlayer.Register(name, s => other = s);
		Play.Wait(0.1f);
		Assert.NotEqual(name, other);

		Rename("Wormy");
		Assert.Equal("Wormy", PseudoMultiPlayer.Instance().myName);
		Assert.Equal("Wormy", PlayerPrefs.GetString("PMPNickName"));
		Assert.True(Server.Knows("Wormy") && Server.Knows(other));
		Assert.False(Server.Knows(name));

		// A name containing & still reaches the server whole, since Knows finds it under the full
		// name.
		Rename("Tom&Jerry");
		Assert.Equal("Tom&Jerry", PseudoMultiPlayer.Instance().myName);
		Assert.True(Server.Knows("Tom&Jerry"));
	}

	[Fact]
	public void ATakenNameIsChangedAndOverTenCharactersAreRefused() {
		// Taken is registered before the menu opens, so renaming to it keeps the current name and
		// says so in lblCaution.
		Server.Ask("action=user&name=Taken");
		Play.Start("MultiplayerMenu");
		Play.Wait(0.1f);
		string name = PseudoMultiPlayer.Instance().myName;
		Rename("Taken");
		Assert.Equal("Name Taken exists. Name changed to " + name, Play.Text("lblCaution"));
		Assert.Equal(name, PseudoMultiPlayer.Instance().myName);

		// Longer names are cut to ten characters, in the label, in myName and on the server alike.
		Rename("ABCDEFGHIJKL");
		Assert.Equal("ABCDEFGHIJ", Play.Text("NicknameText"));
		Assert.Equal("ABCDEFGHIJ", PseudoMultiPlayer.Instance().myName);
		Assert.True(Server.Knows("ABCDEFGHIJ"));
	}

	[Fact]
	public void WithoutTheServerTheFirstRunTakesALocalNickAndPlayRacesALocalOne() {
		string name = null;
		System.Collections.Generic.List<PseudoUser> users = null;
		// With the server stopped, the first run keeps a name the server never learns, 200 users
		// are drawn locally, and Play still reaches the race.
		Server.Down(() => {
			Play.Start("MultiplayerMenu");
			Play.Wait(0.1f);
			name = PseudoMultiPlayer.Instance().myName;
			PseudoMultiPlayer.GetRandomUsers(200, u => users = u); // the names asset ends with a newline
			Play.Wait(0.1f);
			Play.Click("Play");
			Play.Wait(0.5f);
			Assert.Equal("MultiplayerLevel", Play.Scene);
		});
		Assert.Equal(200, users.Count);
		Assert.DoesNotContain(users, u => string.IsNullOrEmpty(u.name));
		Assert.False(string.IsNullOrEmpty(name));
		Assert.Equal(name, PlayerPrefs.GetString("PMPNickName"));
		Assert.False(Server.Knows(name));
	}
}
