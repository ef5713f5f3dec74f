/*
 * Builds the leaderboard scene in code: a LeaderBoard component with its NickDB, fed from the
 * RaceNames text, a GameCore FirstScene that holds three panels, and the buttons that drive both.
 * The main panel holds the caution label, the nickname field and the Play, score and Bests
 * buttons; the bests panel lists ten places, and the loading panel starts hidden.
 */
using GameCore.LeaderBoard;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes {

	/// <summary>
	/// The leaderboard package's scene: the nickname (LeaderBoard with its NickDB), the best players,
	/// Play (search 15 players, then build index 1), and buttons reporting a score (10 added, 100 set).
	/// </summary>
	static void LeaderBoard() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		GameCore.LeaderBoard.LeaderBoard board = Build.Add<GameCore.LeaderBoard.LeaderBoard>("LeaderBoard");
		board.nickDB = board.gameObject.AddComponent<NickDB>();
		board.nickDB.db = new TextAsset(RaceNames);
		board.onPlayerSearched = new UnityEvent();
		GameCore.LeaderBoard.FirstScene scene = Build.Add<GameCore.LeaderBoard.FirstScene>("FirstScene");

		scene.pnlMain = Build.Ui("pnlMain", canvas);
		Transform main = scene.pnlMain.transform;
		// The caution label is built first because RaceNickField is given it.
		board.lblCaution = Build.Label("lblCaution", main, "", 0, 60);
		board.nick = RaceNickField(main, board.lblCaution);
		board.nick.validator = board.gameObject;
		Build.Button("Play", main, scene.Play);
		Build.Button("AddScore", main, () => board.AddScore(10));
		Build.Button("SetScore", main, () => board.SetScore(100));

		scene.pnlBests = Build.Ui("pnlBests", canvas);
		BestPlayers bests = scene.pnlBests.AddComponent<BestPlayers>();
		bests.parent = Build.Ui("Places", scene.pnlBests.transform);
		bests.places = new Text[10];
		for (int i = 0; i < 10; i++)
			bests.places[i] = Build.Label("Place" + (i + 1), bests.parent.transform, "", 0, -30 * i);
		bests.yourPlace = Build.Label("lblYourPlace", scene.pnlBests.transform, "", 0, -320);
		Build.Button("Back", scene.pnlBests.transform, bests.Hide);
		Build.Button("Bests", main, bests.Show);

		scene.pnlLoading = Build.Ui("pnlLoading", canvas);
		scene.lblSearching = Build.Label("lblSearching", scene.pnlLoading.transform);
		scene.pnlLoading.SetActive(false);
	}
}
