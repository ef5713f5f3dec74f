using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// The splash: a full-screen touch starts the game sooner.
	/// </summary>
	static void Start0Scene() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		Start0Scene splash = Build.Add<Start0Scene>("Start0Scene");
		Build.Image("Logo", canvas);
		Build.TouchArea("Splash", canvas, splash.StartNow);
	}
}
