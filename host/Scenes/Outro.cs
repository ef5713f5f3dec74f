using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// The ending: the worm crawls in, the camera follows and rises, the animation chain runs, The End.
	/// </summary>
	static void Outro() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		Outro outro = Build.Add<Outro>("Outro");
		outro.cam = MainCam(0, 5);
		outro.camPos0 = OutroSpot("CamPos0", 0, 5, -10);
		outro.camPos1 = OutroSpot("CamPos1", 6, 5, -10);
		outro.camPos2 = OutroSpot("CamPos2", 8, 8, -10);
		outro.wormPos0 = OutroSpot("WormPos0", -4, 0, 0);
		outro.wormPos1 = OutroSpot("WormPos1", 5, 0, 0);
		// The script plays clips by index: worm 3 while crawling in, then 0 > 1, 4 > 2 > 1; duck 0, 1 > 2; mole 0, 1.
		outro.worm = Build.Armature("Worm", null, -4, 0, ("jump", 1.5f), ("idle", 1), ("dance", 2), ("crawl", 0.5f), ("look", 1.5f));
		outro.duck = Build.Armature("Duck", null, 9, 0, ("swim", 2), ("quack", 1.5f), ("fly", 2));
		outro.leftMole = Build.Armature("LeftMole", null, 3, 0, ("idle", 2), ("wave", 1.5f));
		outro.music = Build.Clip("outroMusic", 20);
		outro.black = Build.Image("Black", canvas);
		outro.black.color = Color.black;
		outro.lblTheEnd = Build.Label("lblTheEnd", canvas, "The End");
		outro.lblTheEnd.color = new Color(1, 1, 1, 0);
		outro.btnSkip = Build.Button("Skip", canvas, outro.Skip).gameObject;
	}

	static Transform OutroSpot(string name, float x, float y, float z) {
		Transform t = Build.Go(name).transform;
		t.position = new Vector3(x, y, z);
		return t;
	}
}
