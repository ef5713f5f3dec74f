using System.Collections.Generic;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes {

	/// <summary>
	/// The race. The ground's top is y 2 (the spawner's tiles); worms start at x 0 and walk in to 1.25.
	/// Worm boxes: unbent y 2–2.3, bent arch 2.3–2.6, and a top box 2.7–2.9 that never toggles, the
	/// only one the flag's box reaches (a toggled box re-entering it would finish a worm twice).
	/// </summary>
	static void MultiplayerLevel() {
		Build.Common();
		Transform canvas = Build.Ui("Canvas", null).transform;
		Worm player = RaceWorm("Player");
		Worm botWorm = RaceWorm("Bot");
		WormBot bot = botWorm.gameObject.AddComponent<WormBot>();
		bot.worm = botWorm;

		WormCamera follow = FollowCam(3, 4, player);
		Camera cam = follow.cam;

		UnityArmatureComponent flagArm = Build.Armature("Flag", null, 0, 2, ("idle", 1), ("up", 1), ("raised", 1));
		Box(flagArm.gameObject, 0.1f, 1.4f, 0, 1.5f, true);
		Flag flag = flagArm.gameObject.AddComponent<Flag>();
		flag.multifinish = true;
		flag.onFinish2 = new Flag.OnFinish();

		// The spawner first: its Start lays the course before MultiplayerLevel's Start lists the obstacles.
		ObstacleSpawner spawner = Build.Add<ObstacleSpawner>("ObstacleSpawner");
		spawner.cam = follow;
		spawner.ground = Build.Sprite();
		spawner.grass = new List<Sprite> { Build.Sprite(), Build.Sprite() };
		spawner.paralaxObjects = new List<GameObject> { RaceParallax("Hills", cam, 3.5f, 0.5f), RaceParallax("Clouds", cam, 6.5f, 0.8f) };
		spawner.prefabs = new List<GameObject> { RaceAxe(), RaceSpikes(), RaceCrane(), RaceMole(true).gameObject };
		foreach (GameObject prefab in spawner.prefabs)
			EngineRunner.Prefab(prefab);
		spawner.worldParent = Build.Go("World").transform;
		spawner.flag = flag;
		spawner.mole = RaceMole(false);
		spawner.bots = new List<WormBot> { bot };

		MultiplayerLevel level = Build.Add<MultiplayerLevel>("MultiplayerLevel");
		level.player = player;
		level.bots = new List<WormBot> { bot };
		level.music = Build.Clip("multiplayerMusic", 60);
		flag.onFinish2.AddListener(level.WormFinished);
		player.onDeath2.AddListener(level.OnWormDeath);
		botWorm.onDeath2.AddListener(level.OnWormDeath);

		Animator anim = Build.Ui("CountDown", canvas).AddComponent<Animator>();
		AnimationClip clip = new AnimationClip { name = "CountDown", length = 3.5f };
		foreach (float t in new[] { 1, 2, 3, 3.5f })
			clip.AddEvent(new AnimationEvent { functionName = "Next", time = t });
		anim.AddClip(clip);
		level.countDown = anim.gameObject.AddComponent<CountDown>();
		level.countDown.anim = anim;
		level.countDown.text = "Go!";
		level.countDown.lblCountDown = Build.Label("lblCountDown", anim.transform);
		level.countDown.onStart = new UnityEvent();
		level.countDown.onStart.AddListener(level.StartGame);

		level.progress = ProgressBar(canvas, 300, player.transform, flag.transform);

		level.lblPlace = Build.Label("lblPlace", canvas, "1");
		level.lblDeath = Build.Label("lblDeath", canvas, "0");
		level.lblDeathEnemy = Build.Label("lblDeathEnemy", canvas, "0");
		level.btnPause = Build.Button("Pause", canvas, level.ShowMenu).gameObject;
		level.loadingPanel = Build.Ui("LoadingPanel", canvas);
		Build.Label("lblSearching", level.loadingPanel.transform, "Searching for an opponent...");
		level.loadingPanel.SetActive(false);

		level.menu = Build.Ui("Menu", canvas);
		Transform m = level.menu.transform;
		level.lblCongrats = Build.Label("lblCongrats", m, "Pause");
		level.lblNextTimeLucky = Build.Label("lblNextTimeLucky", m, "Next time you'll be lucky!");
		level.lblNextTimeLucky.gameObject.SetActive(false);
		level.lblPrize = Build.Label("lblPrize", m);
		level.lblPrize2 = Build.Label("lblPrize2", m);
		level.lblPrize2.gameObject.SetActive(false);
		level.btnX2 = Build.Button("X2", m, level.X2);
		level.btnX2.gameObject.SetActive(false);
		Build.Button("Continue", m, level.CloseMenu);
		Build.Button("Restart", m, level.Restart);
		Build.Button("Exit", m, level.Exit);
		level.menu.SetActive(false);
	}

	/// <summary>
	/// A worm with its tail at x 0 on the ground, its name label, the colliders of the class summary.
	/// </summary>
	static Worm RaceWorm(string name) {
		Worm worm = NewWorm(name, 0, 2);
		worm.unbentColliders = new Collider2D[] { Box(worm.gameObject, 1, 0.3f, 0.5f, 0.15f, true) };
		worm.bentColliders = new Collider2D[] { Box(worm.gameObject, 0.75f, 0.3f, 0.375f, 0.45f, true) };
		Box(worm.gameObject, 0.75f, 0.2f, 0.375f, 0.8f, true);
		Build.Label(name + "Name", worm.transform, "", 0.5f, 1.2f);
		return worm;
	}

	static GameObject RaceParallax(string name, Camera cam, float y, float depth) {
		Parallax p = Build.Sprite(name, null, 0, y, 256, 128).gameObject.AddComponent<Parallax>();
		p.cam = cam.transform;
		p.depth = depth;
		EngineRunner.Prefab(p.gameObject);
		return p.gameObject;
	}

	// An obstacle prefab on the ground line with its course length and the width the bot keeps clear:
	// 0.1 or more wider each side than the deadly box (the bot's timing is only that close), and narrow
	// enough that a slow bot (speed 0.7) crosses it with its tail in a quiet phase (1.65 s for the axe).
	static T RaceObstacle<T>(string name, float length, float zone, params (string, float)[] anims) where T : Obstacle {
		UnityArmatureComponent arm = Build.Armature(name, null, 0, 2, anims);
		arm.gameObject.AddComponent<MultiplayerBlock>().length = length;
		T o = arm.gameObject.AddComponent<T>();
		typeof(Obstacle).GetField("dangerZone", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, zone);
		o.canStayUnbended = true;
		return o;
	}

	/// <summary>
	/// The swinging axe: its blade box (y 2–3) is live in the two swings of the "swing" loop (a frame
	/// inside the times Axe reports, as the armature's clock starts a frame after Play).
	/// </summary>
	static GameObject RaceAxe() {
		Axe axe = RaceObstacle<Axe>("Axe", 1, 0.3f, ("swing", 4.2f), ("idle", 1));
		Hitbox(axe.GetComponent<UnityArmatureComponent>(), 0.1f, 1, ("swing", 1.67f, 2.08f), ("swing", 3.77f, 4.13f));
		return axe.gameObject;
	}

	/// <summary>
	/// Spikes: deadly while "show" holds and the first 0.15 s of "hide" (Spikes reports 0.2 s).
	/// </summary>
	static GameObject RaceSpikes() {
		Spikes spikes = RaceObstacle<Spikes>("Spikes", 1, 0.4f, ("hide", 0.3f), ("show", 0.3f), ("half", 0.3f), ("idle", 1));
		Hitbox(spikes.GetComponent<UnityArmatureComponent>(), 0.2f, 0.5f, ("show", 0, 99), ("hide", 0, 0.15f));
		return spikes.gameObject;
	}

	/// <summary>
	/// The crane drops a crate from y 3.6; the crate kills until it lands on the ground.
	/// </summary>
	static GameObject RaceCrane() {
		Crane crane = RaceObstacle<Crane>("Crane", 1, 0.8f, ("idle", 1), ("drop", 2));
		crane.mountPoint = Build.Go("MountPoint", crane.transform, 0, 1.6f).transform;
		Cargo cargo = Build.Sprite("Cargo", null, 0, 0, 50, 50).gameObject.AddComponent<Cargo>();
		cargo.gameObject.AddComponent<Rigidbody2D>();
		Box(cargo.gameObject, 0.5f, 0.5f, 0, 0, false);
		Box(cargo.gameObject, 0.5f, 0.5f, 0, 0, true);
		EngineRunner.Prefab(cargo.gameObject);
		crane.cargos = new List<Cargo> { cargo };
		return crane.gameObject;
	}

	/// <summary>
	/// A mole shooting low bullets (y 2.05–2.25, under a bent worm's arch) to the left; a touch hides it.
	/// The course's moles start when the player is 5 away; the one past the flag, where no worm goes, waits.
	/// </summary>
	static Mole0 RaceMole(bool prefab) {
		Mole0 mole = Build.Armature("Mole", null, 0, 2, ("idle", 1), ("shoot", 1), ("hide", 0.5f)).gameObject.AddComponent<Mole0>();
		mole.activationDistance = prefab ? 5 : 0;
		Box(mole.gameObject, 0.6f, 0.8f, 0, 0.4f, true);
		Bullet bullet = Build.Sprite("Bullet", mole.transform, -0.6f, 0.15f, 30, 20).gameObject.AddComponent<Bullet>();
		bullet.speed = 3;
		Box(bullet.gameObject, 0.3f, 0.2f, 0, 0, true);
		bullet.gameObject.SetActive(false);
		mole.bulletPrefab = bullet.gameObject;
		mole.stones = Build.Sprite("Stones", mole.transform, 0, 0.1f, 100, 30).gameObject;
		mole.stones.SetActive(false);
		if (prefab)
			mole.gameObject.AddComponent<MultiplayerBlock>().length = 2;
		return mole;
	}
}
