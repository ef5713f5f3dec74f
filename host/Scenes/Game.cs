/*
 * Builds the level scene in code and wires its parts into one GameController: the worm, the hidden
 * tank, the follow camera with its background, clouds and scrolling screen, the level generator
 * with the flag and the tank stop, and a canvas with the in-game menu, the skin shop, the booster
 * offer and two win menus. Links mostly run through fields, so gc, the menu and the shop reach the
 * same labels and objects. Some steps depend on order: the balance label must exist before
 * GameShop copies it from gc, and NewWorm turns the remains into a prefab while the scene is still
 * building.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes {

	/// <summary>
	/// The player's worm, its tail at (x, y): a body collider while unbent; bent, an arch over a low
	/// shot and two feet on the ground.
	/// </summary>
	static Worm GameWorm(float x, float y, List<Shop.Skin> skins) {
		Worm worm = NewWorm("Worm", x, y);
		// The first skin is applied at build, so the list must hold at least one skin or the
		// indexer throws.
		worm.Applyskin(skins[0]);
		// All four boxes are made under the worm's transform, so they move with it, and are kept
		// in two separate arrays on the worm.
		worm.unbentColliders = new Collider2D[] { Box(Build.Go("BodyCollider", worm.transform), 1, 0.25f, 0.5f, 0.125f, true) };
		worm.bentColliders = new Collider2D[] {
			Box(Build.Go("ArchCollider", worm.transform), 0.55f, 0.22f, 0.375f, 0.39f, true),
			Box(Build.Go("TailFoot", worm.transform), 0.1f, 0.05f, 0.05f, 0.025f, true),
			Box(Build.Go("HeadFoot", worm.transform), 0.1f, 0.05f, 0.7f, 0.025f, true) };
		return worm;
	}

	/// <summary>
	/// A worm of any scene, its tail at (x, y): its sprite and placeholder shapes, the shield, the
	/// remains' prefab and the death events; the scene gives it its colliders.
	/// </summary>
	static Worm NewWorm(string name, float x, float y) {
		Worm worm = Build.Add<Worm>(name, null, x, y);
		worm.sr = Build.Sprite(name + "Sprite", worm.transform, 0.5f, 0.15f, 100, 30);
		// The straight pose is the very sprite the renderer was built with; half and bent are
		// separate sprites of other sizes, 88x45 and 75x60.
		worm.unbent = worm.sr.sprite;
		worm.half = Build.Sprite(88, 45);
		worm.bent = Build.Sprite(75, 60);
		worm.shield = Build.Sprite("Shield", worm.transform, 0.5f, 0.3f, 120, 60).gameObject;
		// The shield is made as a child of the worm and starts inactive.
		worm.shield.SetActive(false);
		// The remains are a root object of their own, not a child of the worm.
		BrokenWorm broken = Build.Add<BrokenWorm>("BrokenWorm");
		broken.blood = Build.Sprite("Blood", broken.transform, 0.5f, 0.1f, 100, 30);
		broken.sprites = Sprites(3, 100, 30);
		// Prefab takes the remains out of the live scene while the build is still running, so
		// their deferred Awake never runs, the engine neither finds them nor destroys them on the
		// next load, and the worm holds them only as a template.
		EngineRunner.Prefab(broken.gameObject);
		worm.brokenWorm = broken;
		// Both events start empty; Game adds gc.OnWormDeath to onDeath, and onDeath2 gets no
		// listener in the scene code.
		worm.onDeath = new UnityEvent();
		worm.onDeath2 = new Worm.OnDeath();
		return worm;
	}

	/// <summary>
	/// The main camera at (x, y), following the worm.
	/// </summary>
	static WormCamera FollowCam(float x, float y, Worm worm) {
		// MainCam places and tags the camera; the follow component then gets both the worm and
		// that same camera.
		Camera cam = MainCam(x, y);
		WormCamera follow = cam.gameObject.AddComponent<WormCamera>();
		follow.worm = worm;
		follow.cam = cam;
		return follow;
	}

	/// <summary>
	/// The progress bar: its marker slides from the worm's start to the flag.
	/// </summary>
	static Progress ProgressBar(Transform parent, float y, Transform worm, Transform flag) {
		// The bar is 400 by 20, and the marker, made as its child, 20 by 20.
		Progress progress = Build.Image("ProgressBar", parent, 0, y).gameObject.AddComponent<Progress>();
		((RectTransform)progress.transform).sizeDelta = new Vector2(400, 20);
		progress.slider = (RectTransform)Build.Image("ProgressWorm", progress.transform).transform;
		progress.slider.sizeDelta = new Vector2(20, 20);
		progress.worm = worm;
		progress.finish = flag;
		progress.autoinit = false;
		return progress;
	}

	/// <summary>
	/// One win panel: the reward label is built only when reward is true, so otherwise lblReward is
	/// not assigned here; Next and Finale both call gc.NextLevel, Finale starts hidden, and the
	/// whole panel starts inactive.
	/// </summary>
	static WinMenu GameWinMenu(string name, Transform canvas, GameController gc, bool reward) {
		WinMenu w = Build.Ui(name, canvas).AddComponent<WinMenu>();
		w.anim = Build.Armature("WinAnim", w.transform, 0, 0, ("star", 2), ("nostar", 2));
		Build.Label("lblWin", w.transform, "LEVEL COMPLETE");
		w.lblYourTime = Build.Label("lblWinTime", w.transform);
		w.lblStarTime = Build.Label("lblWinStarTime", w.transform);
		w.lblDeath = Build.Label("lblWinDeaths", w.transform);
		if (reward)
			w.lblReward = Build.Label("lblWinReward", w.transform);
		w.btnRestart = Build.Button("Restart", w.transform, gc.Restart).gameObject;
		w.btnMenu = Build.Button("MainMenu", w.transform, gc.MainMenu).gameObject;
		w.btnNext = Build.Button("Next", w.transform, gc.NextLevel).gameObject;
		w.btnLastNext = Build.Button("Finale", w.transform, gc.NextLevel).gameObject;
		w.btnLastNext.SetActive(false);
		w.gameObject.SetActive(false);
		return w;
	}

	/// <summary>
	/// The skin shop: a hidden panel of three slot buttons with Prev and Next, opened by a Skins
	/// button in the given bottom panel and closed by CloseShop. It copies gc.lblBalance, so that
	/// label must be set before this is called.
	/// </summary>
	static Shop GameShop(Transform canvas, GameController gc, List<Shop.Skin> skins, Transform bottom) {
		Shop shop = Build.Ui("Shop", canvas).AddComponent<Shop>();
		GameObject panel = Build.Ui("ShopPanel", shop.transform);
		shop.gameController = gc;
		shop.skins = skins;
		shop.enabledColor = Color.white;
		shop.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
		shop.lblBalance = gc.lblBalance;
		shop.btnPrev = Build.Button("SkinPrev", panel.transform, shop.Prev).GetComponent<Image>();
		shop.btnNext = Build.Button("SkinNext", panel.transform, shop.Next).GetComponent<Image>();
		ScrollRect list = Build.Ui("SkinList", panel.transform).AddComponent<ScrollRect>();
		shop.slots = new List<Shop.Slot>();
		for (int i = 0; i < 3; i++) {
			// The loop variable is copied because all three lambdas would otherwise share one i,
			// which is 3 after the loop, and every slot would call SelectSkin(3).
			int slot = i;
			// n is the 1-based suffix, so slot 0 is named Slot1.
			string n = "" + (i + 1);
			SuperButton b = Build.SuperButton("Slot" + n, list.transform, () => shop.SelectSkin(slot));
			b.passToMonoBehaviour = list;
			Shop.Slot s = new Shop.Slot { name = "Slot" + n, icon = b.GetComponent<Image>() };
			s.coin = Build.Image("Coin" + n, b.transform);
			s.price = Build.Label("Price" + n, b.transform);
			s.selected = Build.Image("Selected" + n, b.transform);
			Build.Label("lblSelected" + n, s.selected.transform, "selected");
			s.adIcon = Build.Image("AdIcon" + n, b.transform);
			s.xNum = Build.Label("AdsLeft" + n, b.transform);
			shop.slots.Add(s);
		}
		Build.Button("CloseShop", panel.transform, () => panel.SetActive(false));
		panel.SetActive(false);
		Build.Button("Skins", bottom, () => panel.SetActive(true));
		return shop;
	}

	/// <summary>
	/// A level: the worm's tail starts at x 2 on the ground (top at y 2), the camera 4 units ahead.
	/// The first tap on the start menu starts the run; the flag ends it.
	/// </summary>
	static void Game() {
		Build.Common();
		Dictionary<string, GameObject> prefabs = ObstaclePrefabs();
		GameController gc = Build.Add<GameController>("GameController");
		gc.levels = GameLevels(prefabs);
		gc.music = new List<AudioClip> { Build.Clip("meadowTheme", 60), Build.Clip("factoryTheme", 60) };
		Build.Add<TimeInhibitor>("TimeInhibitor");

		List<Shop.Skin> skins = new List<Shop.Skin>();
		string[] names = { "Classic", "Zebra", "Robot", "Ninja", "Golden" };
		for (int i = 0; i < names.Length; i++)
			skins.Add(new Shop.Skin { name = names[i], unbent = Build.Sprite(100, 25), half = Build.Sprite(90, 40), bent = Build.Sprite(75, 50), gray = Build.Sprite(75, 50), price = 50 * i + (i > 0 ? 50 : 0), xNum = i + 1 });

		// GameWorm reads the skins, so the list is filled first.
		Worm worm = GameWorm(2, 2, skins);
		worm.onDeath.AddListener(gc.OnWormDeath);
		gc.worm = worm;
		// The tank is built at the worm's start, (2, 2), with its own box, and is kept inactive on
		// gc.
		Tank tank = Build.Sprite("Tank", null, 2, 2, 150, 80).gameObject.AddComponent<Tank>();
		tank.worm = worm;
		Box(tank.gameObject, 1.5f, 0.8f, 0, 0.4f, true);
		tank.gameObject.SetActive(false);
		gc.tank = tank;

		// The camera starts at (6, 5), four units ahead of the worm's tail at x 2.
		WormCamera wc = FollowCam(6, 5, worm);
		Camera cam = wc.cam;
		// The background, the clouds and the screen are children of the camera, so they move with
		// it.
		Build.Sprite("Background", cam.transform, 0, 0, 1280, 720).gameObject.AddComponent<BGFitter>();
		Clouds clouds = Build.Add<Clouds>("Clouds", cam.transform, 0, 3.5f);
		clouds.cam = cam;
		clouds.speed = 0.5f;
		// Three clouds sit at x -4, 0 and 4 and y 0, 0.3 and 0.6 inside the Clouds object, which
		// is itself 3.5 above the camera.
		for (int i = 0; i < 3; i++)
			Build.Sprite("Cloud", clouds.transform, -4 + 4 * i, 0.3f * i, 200, 100);
		// A screen in the background whose picture scrolls with the camera.
		Build.Armature("CyberScreen", cam.transform, 5, 1, ("scroll", 1)).gameObject.AddComponent<Cyber>().cam = cam.transform;

		LevelGenerator gen = Build.Add<LevelGenerator>("LevelGenerator");
		gen.cam = wc;
		gen.worldParent = Build.Go("World").transform;
		gen.obstaclesParent = Build.Go("Obstacles").transform;
		// The flag's onFinish calls gc.Finish; onFinish2 is created without a listener here.
		Flag flag = Build.Armature("Flag", null, 0, 2, ("idle", 1), ("raise", 0.5f), ("up", 1)).gameObject.AddComponent<Flag>();
		Box(flag.gameObject, 0.2f, 2, 0, 1, true);
		flag.onFinish = new UnityEvent();
		flag.onFinish.AddListener(gc.Finish);
		flag.onFinish2 = new Flag.OnFinish();
		gen.flag = flag.gameObject;
		// The tank stop gets the same box numbers as the flag and carries an EndTank component.
		gen.stopTank = Build.Go("StopTank", null, 0, 2);
		gen.stopTank.AddComponent<EndTank>();
		Box(gen.stopTank, 0.2f, 2, 0, 1, true);
		gc.generator = gen;

		Transform canvas = Build.Ui("Canvas", null).transform;
		InGameMenu menu = Build.Ui("InGameMenu", canvas).AddComponent<InGameMenu>();
		menu.gameController = gc;
		gc.startMenu = menu;
		menu.topPanel = (RectTransform)Build.Ui("TopPanel", menu.transform).transform;
		gc.lblTimer = Build.Label("lblTimer", menu.topPanel, "00:00");
		// One label serves gc, the menu and, through gc, the shop.
		gc.lblBalance = menu.lblBalance = Build.Label("lblBalance", menu.topPanel, "0");
		Build.Button("Map", menu.topPanel, gc.MainMenu);
		// The marker runs between the worm's transform and the flag's.
		gc.progress = ProgressBar(menu.topPanel, 0, worm.transform, flag.transform);

		menu.middlePanel = (RectTransform)Build.Ui("MiddlePanel", menu.transform).transform;
		menu.lblLevelNum = Build.Label("lblLevel", menu.middlePanel);
		menu.lblLives = Build.Label("lblLives", menu.middlePanel);
		menu.imgInfinity = Build.Image("imgInfinity", menu.middlePanel);
		menu.imgInfinity.gameObject.SetActive(false);
		menu.lblDeath = Build.Label("lblDeaths", menu.middlePanel);
		menu.lblYourTime = Build.Label("lblBestTime", menu.middlePanel);
		menu.lblStarTime = Build.Label("lblStarTime", menu.middlePanel);
		menu.startGamePanel = Build.Ui("StartGamePanel", menu.transform);
		Build.Label("lblTapToStart", menu.startGamePanel.transform, "TAP TO START");
		menu.zoneIcon = Build.Ui("ZoneIcon", menu.transform);
		menu.imgZoneIcon = Build.Image("imgZone", menu.zoneIcon.transform);
		menu.lblZoneName = Build.Label("lblZoneName", menu.zoneIcon.transform);
		menu.imgZoneIcon.gameObject.AddComponent<CanvasRenderer>();
		menu.lblZoneName.gameObject.AddComponent<CanvasRenderer>();
		menu.zoneIcon.SetActive(false);
		// Two zone sprites, to match the two zone names that follow.
		menu.zones = Sprites(2, 200, 200);
		menu.zonesNames = new List<string> { "GREEN MEADOW", "OLD FACTORY" };

		menu.bottomPanel = (RectTransform)Build.Ui("BottomPanel", menu.transform).transform;
		gc.btnShield = Build.Button("BuyShield", menu.bottomPanel, gc.Shield).gameObject;
		// The price labels are filled from Settings once, at build, so later changes to the prices
		// don't reach them.
		Build.Label("lblShieldPrice", gc.btnShield.transform, "" + Settings.shieldPrice);
		gc.btnTank = Build.Button("BuyTank", menu.bottomPanel, gc.Tank).gameObject;
		Build.Label("lblTankPrice", gc.btnTank.transform, "" + Settings.tankPrice);
		GameShop(canvas, gc, skins, menu.bottomPanel);
		menu.startTouch = Build.TouchArea("StartTouch", canvas, menu.StartPlaying).gameObject;

		// The booster offer starts hidden; NoThanks only hides it, WatchAd calls gc.BoosterForAd,
		// and gc keeps the panel, its image and the two booster sprites.
		GameObject offer = Build.Ui("OfferPanel", canvas);
		Build.Label("lblOffer", offer.transform, "A FREE BOOSTER FOR AN AD?");
		gc.offeredBoosterImage = Build.Image("OfferedBooster", offer.transform);
		gc.offeredShield = Build.Sprite(120, 120);
		gc.offeredTank = Build.Sprite(150, 120);
		Build.Button("WatchAd", offer.transform, gc.BoosterForAd);
		Build.Button("NoThanks", offer.transform, () => offer.SetActive(false));
		offer.SetActive(false);
		gc.offerBoosterPanel = offer;

		// The plain win menu gets no reward label; the star one does.
		gc.winMenu = GameWinMenu("WinMenu", canvas, gc, false);
		gc.winMenuStar = GameWinMenu("WinMenuStar", canvas, gc, true);
	}
}
