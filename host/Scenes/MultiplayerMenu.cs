using GameCore.LeaderBoard;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	// The names asset of the nickname generators (PseudoMultiPlayer.db, NickDB.db), a file of lines.
	const string RaceNames = "Alex\nBoris\nCarlos\nDmitry\nEmma\nFrank\nGleb\nHugo\nIvan\nJack\nKlaus\nLeon\nMax\nNorton\nOscar\n";

	/// <summary>
	/// The race's lobby: Play asks the game server for an opponent. The nickname singleton
	/// (PseudoMultiPlayer, kept through loads) is made here the first time only; a later visit gives
	/// the live one this scene's field.
	/// </summary>
	static void MultiplayerMenu() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		MultiplayerMenu menu = Build.Add<MultiplayerMenu>("MultiplayerMenu");
		menu.cam = MainCam(0, 0);
		menu.background = Build.Add<MeshRenderer>("Background", Build.Go("BackgroundRoot").transform);
		menu.background.localBounds = new Bounds(Vector3.zero, new Vector3(10, 20, 0));
		menu.music = Build.Clip("multiplayerMusic", 60);
		menu.loadingWorm = Build.Add<Animator>("LoadingWorm", null, 0, -2);
		menu.loadingWorm.AddClip(new AnimationClip { name = "LoadingWorm", length = 1 });
		Build.Button("Play", canvas, menu.Play);
		Build.Button("Exit", canvas, menu.Exit);

		PseudoMultiPlayer pmp = PseudoMultiPlayer.Instance();
		NickInputField nick = RaceNickField(canvas, Build.Label("lblCaution", canvas, "", 0, 60));
		if (pmp == null) {
			pmp = Build.Add<PseudoMultiPlayer>("PseudoMultiPlayer");
			pmp.db = new TextAsset(RaceNames);
		} else
			nick.SetVal(pmp.myName);
		pmp.nick = nick;
		nick.validator = pmp.gameObject;
	}

	/// <summary>
	/// The nickname input (InputField "Nickname" with its text) and its NickInputField; a click on the
	/// field empties it for a new name (ActivateInput).
	/// </summary>
	static NickInputField RaceNickField(Transform parent, Text caution) {
		InputField field = Build.Ui("Nickname", parent, 0, 100).AddComponent<InputField>();
		field.textComponent = Build.Label("NicknameText", field.transform);
		NickInputField nick = field.gameObject.AddComponent<NickInputField>();
		nick.inpField = field;
		nick.lblCaution = caution;
		field.gameObject.AddComponent<Button>().onClick.AddListener(nick.ActivateInput);
		return nick;
	}
}
