using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// The opening: the camera pans from the teapot to the mole with the music, then fades to black.
	/// </summary>
	static void Intro() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		Intro intro = Build.Add<Intro>("Intro");
		intro.cam = MainCam(0, 0).transform;
		intro.endPos = Build.Go("EndPos", null, 12, 0).transform;
		intro.endPos.position = new Vector3(12, 0, -10);
		intro.teapot = Build.Armature("Teapot", null, 0, -1, ("steam", 2), ("whistle", 1.5f));
		intro.mole = Build.Armature("Mole", null, 12, -1, ("idle", 2), ("jump", 2.5f));
		intro.music = Build.Clip("introMusic", 8);
		intro.black = Build.Image("Black", canvas);
		intro.black.color = new Color(0, 0, 0, 0);
		Build.Button("Skip", canvas, intro.Skip);
	}
}
