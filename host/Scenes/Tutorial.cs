using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes {

	/// <summary>
	/// The tutorial, laid out along x: the worm's tail at 0 (a repeat starts it at 5.5), the axe swinging
	/// behind it, Begin at 1.7, the pause trigger at 2.15 where the first bullet nears the worm, Hide at
	/// 6.7, the mole at 9, Finish at 9.5.
	/// </summary>
	static void Tutorial() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		Tutorial tut = Build.Add<Tutorial>("Tutorial");
		tut.music = Build.Clip("tutorialMusic", 30);
		tut.congratsSFX = Build.Clip("congrats", 2);
		Build.Sprite("Ground", null, 5, -0.5f, 2000, 100);

		Worm worm = TutWorm(0);
		worm.onDeath.AddListener(tut.OnWormDeath);
		tut.worm = worm;
		WormCamera follow = FollowCam(3, 1, worm);
		follow.maxPos = 8;
		tut.cam = follow;
		tut.cameraTargetPoint = Build.Go("CameraTarget").transform;
		tut.cameraTargetPoint.position = new Vector3(8, 1, -10);

		// The armature draws the blade; its deadly box is where the blade swings, above the worm's path.
		UnityArmatureComponent axe = Build.Armature("Axe", null, -2, 0, ("swing", 4.2f), ("idle", 1));
		Box(axe.gameObject, 0.3f, 1, 0, 2.5f, true);
		tut.axe = axe.gameObject.AddComponent<Axe>();

		tut.mole = Build.Armature("Mole", null, 9, 0, ("idle", 3), ("shoot", 1), ("hide", 1));
		GameObject bullet = Build.Sprite("Bullet", tut.mole.transform, -0.6f, 0.1f, 10, 10).gameObject;
		bullet.AddComponent<BoxCollider2D>().isTrigger = true;
		bullet.AddComponent<Bullet>();
		bullet.SetActive(false);
		tut.bulletPrefab = bullet;
		tut.stones = Build.Sprite("Stones", null, 9, 0, 100, 30).gameObject;
		tut.stones.SetActive(false);

		tut.triggers = new List<GameObject> { TutTrigger("BeginTrigger", 1.7f, worm.gameObject, tut.Begin), TutTrigger("PauseTrigger", 2.15f, bullet, tut.Pause) };
		TutTrigger("HideTrigger", 6.7f, worm.gameObject, tut.Hide);
		TutTrigger("FinishTrigger", 9.5f, worm.gameObject, tut.Finish);

		Button tapToGo = Build.TouchArea("lblTapToGo", canvas, tut.StartTutorial);
		tapToGo.onClick.AddListener(() => tapToGo.gameObject.SetActive(false));
		Build.Label("Text", tapToGo.transform, "Tap to go!");
		tut.lblTapToGo = tapToGo.gameObject;
		tut.lblBend = Build.Label("lblBend", canvas, "Tap to bend: the bullet passes under you!").gameObject;
		tut.lblBend.SetActive(false);
		tut.lblCrawl = Build.Label("lblCrawl", canvas, "Tap to crawl to the mole!").gameObject;
		tut.lblCrawl.SetActive(false);
		tut.congrats = Build.Ui("Congrats", canvas);
		Build.Label("lblCongrats", tut.congrats.transform, "Congratulations! You are ready to worm!");
		Build.Button("LetsWorm", tut.congrats.transform, tut.LetsWorm);
		tut.congrats.SetActive(false);
	}

	/// <summary>
	/// The worm, tail at x: one unit long, a low body box while unbent and only the arch's box while bent.
	/// </summary>
	static Worm TutWorm(float x) {
		Worm worm = NewWorm("Worm", x, 0);
		worm.disableControl = true;
		worm.unbentColliders = new Collider2D[] { Box(worm.gameObject, 1, 0.2f, 0.5f, 0.1f, false) };
		worm.bentColliders = new Collider2D[] { Box(Build.Go("Arch", worm.transform, 0.375f, 0.45f), 0.4f, 0.2f, 0, 0, false) };
		return worm;
	}

	/// <summary>
	/// A tall trigger box at x that fires for the expected object only.
	/// </summary>
	static GameObject TutTrigger(string name, float x, GameObject expected, UnityAction action) {
		TutorialTrigger t = Build.Add<TutorialTrigger>(name, null, x, 0.5f);
		Box(t.gameObject, 0.2f, 2, 0, 0, true);
		t.expectedObj = expected;
		t.onTrigger = new UnityEvent();
		t.onTrigger.AddListener(action);
		return t.gameObject;
	}
}
