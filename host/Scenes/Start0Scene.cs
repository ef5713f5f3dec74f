using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	/// <summary>
	/// The splash: a full-screen touch starts the game sooner.
	/// </summary>
	static void Start0Scene() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		Start0Scene splash = Build.Add<Start0Scene>("Start0Scene");
		Image logo = Build.Image("Logo", canvas);
		// Debug parts a designer left on the logo: logs its enabling, and a tint product worked out in the editor.
		logo.gameObject.AddComponent<EnableTracker>();
		logo.gameObject.AddComponent<ColorMixer>().colors = new List<Color> { new Color(1, 0.9f, 0.8f), new Color(0.5f, 1, 1) };
		Build.TouchArea("Splash", canvas, splash.StartNow);
	}
}
