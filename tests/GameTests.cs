/*
 * Plays the Game scene through the Play harness and checks what a player would see: UI label
 * texts, active panels, the worm's state and values saved through MyPlayerPrefs. Each test opens a
 * level with chosen saved values, taps to start and move, or places the worm directly at an
 * obstacle, then waits simulated seconds before asserting. Open, Run and CrawlTo build on each
 * other: Open loads the level, Run also starts it and moves the tail, and CrawlTo taps forward
 * from wherever the worm is. Saved values must be written after Play.Start but before the first
 * wait, so the scene reads them when it starts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using V = MyPlayerPrefs.Variables;

// Playing a level: obstacles, boosters, offers, ads, skins and the Game scene's parts. The worm's
// tail starts at x 2; the first tap starts the run; each tap is one move (two moves crawl a 0.25 step).
public class GameTests {

	/// <summary>
	/// The sub argument is the key suffix, such as a level index "0" or "11", so per-level values
	/// like BestTime are kept apart.
	/// </summary>
	static void Set<T>(V v, T val, string sub = "") => MyPlayerPrefs.SetValue(v, val, sub);
	/// <summary>
	/// Tests pass a default such as -1 that differs from the value they expect, so a key that was
	/// never saved fails the assertion instead of passing as 0.
	/// </summary>
	static T Get<T>(V v, T def = default, string sub = "") => MyPlayerPrefs.GetValue(v, def, sub);
	/// <summary>
	/// Looked up on each use, so after a death reload or a second Open it gives the controller of
	/// the scene now loaded, not an old one.
	/// </summary>
	static GameController Gc => UnityEngine.Object.FindObjectOfType<GameController>();
	static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	// Level (index) loaded with these saved values, before its first frame; then the start menu.
	static Worm Open(int level, Action prefs = null) {
		Play.Start("Game");
		// PrevLevel is set equal to CurrentLevel so the level counts as the one just played; the
		// offer test sets a different PrevLevel to act as a change of level.
		Set(V.CurrentLevel, level);
		Set(V.PrevLevel, level);
		prefs?.Invoke();
		// The worm is fetched before the half-second wait, so the returned reference is the one
		// the level creates at load.
		Worm w = Play.Get<Worm>("Worm");
		Play.Wait(0.5f);
		return w;
	}

	// Started, with the worm's tail put at x.
	static Worm Run(int level, float x, Action prefs = null) {
		Worm w = Open(level, prefs);
		// The first tap only starts the run; the frame after it lets the start take effect before
		// the tail is placed, and y 2 is the height used by every test.
		Play.Tap();
		Play.Frame();
		w.transform.position = new Vector3(x, 2, 0);
		return w;
	}

	static void CrawlTo(Worm w, float x) {
		// Stops once the tail reaches x or control is taken away, at the flag or on death, and
		// after 500 taps at most; with 0.25 per two taps, crawling from x 2 to 13.5 takes 92 taps.
		for (int i = 0; i < 500 && w.transform.position.x < x && !w.disableControl; i++)
			Play.Tap();
	}

	[Fact]
	public void ALevelIsPlayedToTheFlagAndNextGoesOn() {
		Worm w = Open(0);
		// Play.Text maps each label's name to its text: level index 0 shows as "LEVEL 1", with 30
		// lives, no deaths, no best time and a 20-second star time.
		Assert.Equal(new[] { "LEVEL 1", "30", "0", "00:00", "00:20" }, new[] { "lblLevel", "lblLives", "lblDeaths", "lblBestTime", "lblStarTime" }.Select(Play.Text));
		Play.Tap();
		Assert.False(Play.Active("StartTouch"));
		CrawlTo(w, 13.5f);
		// past the spikes and the belt; through the axe once its first swing is over
		DragonBones.AnimationState axe = Find<Axe>().GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationState;
		// Frames run until the axe is in its "swing" state and at least 2.15 s into it; any other
		// state keeps the loop waiting.
		while (axe.name != "swing" || axe.currentTime < 2.15f)
			Play.Frame();
		CrawlTo(w, 22);
		Assert.True(w.gameObject.activeSelf);
		Play.Wait(1.1f);
		Assert.True(Play.Active("WinMenuStar"));
		// A run of about 3 s beats the 20-second star time, so the star menu shows, 50 coins are
		// paid, 3 is saved as the best time under "0", and level index 1 opens.
		Assert.Equal("00:03", Play.Text("lblWinTime"));
		Assert.Equal("50", Play.Text("lblWinReward"));
		Assert.Equal(3, Get<int>(V.BestTime, -1, "0"));
		Assert.Equal(50, Get<int>(V.Balance));
		Assert.True(Get<bool>(V.IsLevelOpened, false, "1") && Get<bool>(V.IsLevelWStar, false, "0"));
		Play.Click("Next");
		Play.Wait(0.1f);
		Assert.Equal(1, Get<int>(V.CurrentLevel));
		Assert.Equal("LEVEL 2", Play.Text("lblLevel"));
		Play.Click("Map");
		Play.Wait(1);
		Assert.Equal("LevelSelect", Play.Scene);
	}

	[Fact]
	public void ADeathCostsALifeAndReloadsWithTheMusicPlayingOnOrWithNoLivesGoesToTheMap() {
		Worm w = Open(0);
		Play.Tap();
		AudioSource music = MusicPlayer.Instance().GetComponent<AudioSource>();
		float played = music.time;
		w.Die(); // as an obstacle's trigger calls it
		Play.Wait(0.5f);
		Assert.False(w.gameObject.activeSelf);
		Assert.NotNull(Find<BrokenWorm>());
		// One death takes lives from 30 to 29 and sets both the level-0 and total death counts to
		// 1.
		Assert.Equal(new[] { 29, 1, 1 }, new[] { Get<int>(V.Lives), Get<int>(V.NumDeath, 0, "0"), Get<int>(V.TotalDeath) });
		Play.Wait(2);
		Assert.Equal("Game", Play.Scene);
		Assert.Equal("29", Play.Text("lblLives"));
		Assert.Equal("1", Play.Text("lblDeaths"));
		// After 2.5 s in all, the track's time must exceed its pre-death value by more than 2 s,
		// which holds only if the reload did not restart it.
		Assert.True(music.isPlaying && music.time > played + 2, "the zone's track restarted at " + music.time);

		// With no lives left, a death leads to LevelSelect; the third case shows infinite lives
		// keep the player in Game even with 0 lives saved.
		w = Open(0, () => Set(V.Lives, 0));
		Play.Tap();
		w.Die();
		Play.Frame();
		Assert.False(w.gameObject.activeSelf);
		Assert.Equal(0, Get<int>(V.Lives));
		Play.Wait(2.5f);
		Assert.Equal("LevelSelect", Play.Scene);

		w = Open(0, () => { Set(V.Lives, 0); Set(V.IsInfinityLives, true); });
		Play.Tap();
		w.Die();
		Play.Wait(2.5f);
		Assert.Equal("Game", Play.Scene);
	}

	[Fact]
	public void BestTimeIsKeptIfBetterAndTheStarRewardIsPaidOnceThenTheLastLevelLeadsToTheOutro() {
		int[] balance = new int[3];
		for (int run = 0; run < 3; run++) {
			// Three runs of the last level, index 11: with no saved best, with 41 saved, and with
			// 0 saved.
			Worm w = Open(11, run == 0 ? null : () => Set(V.BestTime, run == 1 ? 41 : 0, "11"));
			Play.Tap();
			// Run 0 waits 41 s, so it is saved as the best time but misses the star; run 1 beats
			// 41 and gets the star menu and 200 coins; run 2 only ties 0, so there is no star and
			// no reward.
			if (run == 0)
				Play.Wait(41); // slower than the star time
			w.transform.position = new Vector3(31.5f, 2, 0); // at the flag
			Play.Wait(1.2f);
			Assert.True(Play.Active(run == 1 ? "WinMenuStar" : "WinMenu"));
			// The last level has no Next button; Finale leads on instead, and reaching the flag
			// opens level index 12.
			Assert.False(Play.Active("Next"));
			balance[run] = Get<int>(V.Balance);
			Assert.Equal(run == 0 ? 41 : 0, Get<int>(V.BestTime, -1, "11"));
		}
		Assert.Equal(new[] { 0, 200, 0 }, balance);
		Assert.True(Get<bool>(V.IsLevelOpened, false, "12"));
		Play.Click("Finale");
		Assert.Equal("Outro", Play.Scene);
		Assert.True(Get<bool>(V.IsOutroAvaliable));
	}

	[Fact]
	public void SpikesAndTheAxeKillAndTheBeltPullsTheWormBack() {
		// Spikes near x 5.6 kill between 2.9 and 3.2 s after placing; the axe near 14.5 kills
		// between 2.1 and 2.3 s.
		Worm w = Run(0, 5.6f);
		Play.Wait(2.9f);
		Assert.True(w.gameObject.activeSelf);
		Play.Wait(0.3f);
		Assert.False(w.gameObject.activeSelf);

		w = Run(0, 14.5f);
		Play.Wait(2.1f);
		Assert.True(w.gameObject.activeSelf);
		Play.Wait(0.2f);
		Assert.False(w.gameObject.activeSelf);

		w = Run(0, 11); // on the belt, on for 2 s, then off for 1 s
		Play.Wait(1);
		// The belt pulls back one unit a second: from 11 to about 10 after 1 s, then to about 9 by
		// 2.5 s, since it stops after its 2 s on.
		Assert.InRange(w.transform.position.x, 9.9f, 10.1f);
		Play.Wait(1.5f);
		Assert.InRange(w.transform.position.x, 8.9f, 9.1f);
	}

	[Fact]
	public void TheMolesBulletKillsAnUnbentWormPassesUnderABentOneAndATouchHidesTheMole() {
		Worm w = Run(1, 9);
		Play.Wait(1.5f);
		Assert.False(w.gameObject.activeSelf);

		w = Run(1, 9);
		// After Run, one more tap is the worm's next move and leaves it bent, so the bullet can
		// pass under it; the assertion below finds a bullet past it, below x 8.5.
		Play.Tap();
		Assert.True(w.IsBended());
		Play.Wait(3);
		Assert.True(w.gameObject.activeSelf);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Bullet>(), b => b.transform.position.x < 8.5f);

		// bent, the arch touches the mole mid-attack: it hides at the loop's end, its stones flung
		w = Run(1, 9);
		Play.Tap();
		w.transform.position = new Vector3(11.6f, 2, 0);
		Play.Wait(1.1f);
		Assert.True(w.gameObject.activeSelf);
		Rigidbody2D stone = Play.Get<Rigidbody2D>("Stone");
		// A stone flung upward with its OneShotForce already removed shows the fling has happened;
		// a second later the mole is gone and the worm lives.
		Assert.True(stone.velocity.y > 0);
		Assert.Null(stone.GetComponent<OneShotForce>());
		Play.Wait(1);
		Assert.Null(Find<Mole0>());
		Assert.True(w.gameObject.activeSelf);
	}

	[Fact]
	public void PlasmaBoneAndCargoKill() {
		// x 13, 20 and 8 place the worm at level 2's plasma, bone and cargo; each is still alive
		// after the first wait (6.5 s for 8, 1 s otherwise) and dead 2 s later.
		foreach (float x in new[] { 13f, 20f, 8f }) {
			Worm w = Run(2, x);
			Play.Wait(x == 8 ? 6.5f : 1);
			Assert.True(w.gameObject.activeSelf);
			Play.Wait(2);
			Assert.False(w.gameObject.activeSelf);
		}
	}

	[Fact]
	public void TheRockSparesTheWormOnlyAtItsPlacedSpot() {
		// At x 20.25 the rock rolls past, ending below x 10, and the worm lives; at 18.5 it is
		// killed within 5 s.
		Worm w = Run(1, 20.25f);
		Rock rock = Find<Rock>();
		Play.Wait(8);
		Assert.True(w.gameObject.activeSelf);
		Assert.True(rock.transform.position.x < 10);

		w = Run(1, 18.5f);
		Play.Wait(5);
		Assert.False(w.gameObject.activeSelf);
	}

	[Fact]
	public void ObstacleEditorsSetEachObstaclesParameters() {
		Open(0);
		Axe axe = Play.Get<ObstacleEditor>("AxeEditor").prefabs[0] as Axe;
		// The scene's editor has already applied its parameters to the prefab before the test
		// changes them.
		Assert.Equal(0.5f, axe.preDelay); // as the scene's editor applied it
		foreach (ObstacleEditor e in UnityEngine.Object.FindObjectsOfType<ObstacleEditor>()) {
			foreach (ParametersList l in e.prefabsParameters)
				for (int i = 0; i < l.list.Count; i++)
					l.list[i].value = 7f + i;
			// The extra PreDelay entry is added after the values are set; the expected 7 for each
			// first preDelay shows it does not replace the earlier entry.
			e.prefabsParameters[0].list.Add(new Parameter { name = "PreDelay", type = Parameter.Type.Int });
			e.Apply();
		}
		Spikes spikes = Play.Get<ObstacleEditor>("SpikesEditor").prefabs[0] as Spikes;
		Rock rock = Play.Get<ObstacleEditor>("RockEditor").prefabs[0] as Rock;
		Crane crane = Play.Get<ObstacleEditor>("CraneEditor").prefabs[0] as Crane;
		Conveyor belt = Play.Get<ObstacleEditor>("ConveyorEditor").prefabs[0] as Conveyor;
		var moles = Play.Get<ObstacleEditor>("MoleEditor").prefabs.Cast<Mole0>().ToArray();
		Assert.Equal(new[] { 7f, 7, 8, 9, 7, 8, 7, 8, 9, 7, 8, 9, 10 },
			new[] { axe.preDelay, spikes.preDelay, spikes.offTime, spikes.onTime, rock.activationDistance, rock.speed,
				crane.preDelay, crane.speed, crane.frequency, belt.preDelay, belt.offTime, belt.onTime, belt.speed });
		Assert.Equal(new[] { 7f, 8, 9, 10 }, new[] { moles[0].activationDistance, moles[0].preDelay, moles[0].frequency, moles[0].bulletPrefab.GetComponent<Bullet>().speed });
		// 10.8 is the parameter 11 less 0.2, compared to 3 decimals because of float rounding.
		Assert.Equal(11 - 0.2f, moles[1].bulletPrefab.GetComponent<Plasma>().rayOffTime, 3);
		Assert.Equal(10f, moles[2].bulletPrefab.GetComponent<Bone>().flighttime);
	}

	/// <summary>
	/// Names and world positions of every sprite under World, in hierarchy order, so two builds
	/// give the same string only if they have the same layout.
	/// </summary>
	static string Layout() => string.Join(";", Play.Get<Transform>("World").GetComponentsInChildren<SpriteRenderer>().Select(s => s.name + s.transform.position));

	[Fact]
	public void TheSameSeedBuildsTheSameLevel() {
		Open(0);
		string first = Layout();
		Assert.Contains("Trash", first);
		Assert.Equal(3, Find<GameController>().generator.obstaclesParent.childCount);
		Open(0);
		Assert.Equal(first, Layout());
		LevelGenerator gen = Gc.generator;
		// A new seed passed to LoadLevel must rebuild a different layout in the same scene.
		gen.levelData.seed = 12;
		gen.LoadLevel();
		Assert.NotEqual(first, Layout());
	}

	[Fact]
	public void BoostersAreBoughtOrRefusedAndTheTankCarriesTheWormPastTheRock() {
		Worm w = Open(1, () => Set(V.Balance, 120));
		Play.Click("BuyShield");
		// The shield costs 50 of the 120; a second Shield call while it is on must not charge
		// again.
		Assert.True(w.withShield && Play.Active("Shield") && !Play.Active("BuyShield"));
		Gc.Shield(); // already on
		Play.Click("BuyTank"); // 70 is too little
		Assert.Equal(70, Get<int>(V.Balance));
		Assert.Equal("70", Play.Text("lblBalance"));
		Assert.False(Gc.tank.gameObject.activeSelf);
		// The shield's 50 is held as ReturnMoney until the first tap of the run clears it.
		Assert.Equal(50, Get<int>(V.ReturnMoney));
		Play.Tap();
		Play.Frame();
		Assert.Equal(0, Get<int>(V.ReturnMoney));
		w.transform.position = new Vector3(9, 2, 0); // in the bullet's way: the shield is used up
		Play.Wait(1.5f);
		Assert.True(w.gameObject.activeSelf && !w.withShield);

		w = Open(1, () => Set(V.Balance, 100));
		Play.Click("BuyTank");
		Gc.Tank();
		// The tank takes all 100 and holds it as ReturnMoney; the second Tank call charged nothing
		// more, or the balance would not be 0.
		Assert.Equal(new[] { 0, 100 }, new[] { Get<int>(V.Balance), Get<int>(V.ReturnMoney) });
		Assert.False(w.gameObject.activeSelf);
		Play.Tap();
		Play.Frame();
		Assert.Null(Find<Rock>()); // under the tank's way
		Play.Wait(11.5f);
		Assert.True(w.gameObject.activeSelf);
		// After 11.5 s the tank drops the worm between x 24.5 and 24.6; Die is ignored while it
		// blinks.
		Assert.InRange(w.transform.position.x, 24.5f, 24.6f);
		w.Die(); // blinking
		Assert.True(w.gameObject.activeSelf);
	}

	[Fact]
	public void TenDeathsInASeriesOfferABoosterForAnAd() {
		Worm w = Open(0, () => Set(V.DeathSeries, 9));
		w.Die();
		// A saved 9 becomes 10 with this death, which brings up the offer after the reload and
		// resets the series to 0.
		Assert.Equal(10, Get<int>(V.DeathSeries));
		Play.Wait(2.1f);
		Assert.True(Play.Active("OfferPanel"));
		Assert.Equal(0, Get<int>(V.DeathSeries));
		Play.Click("WatchAd");
		Assert.False(Play.Active("OfferPanel"));
		// Exactly one booster is given: the shield or the tank, never both.
		Assert.True(Gc.worm.withShield ^ Gc.tank.gameObject.activeSelf); // in the reloaded level

		Open(0, () => { Set(V.PrevLevel, 1); Set(V.DeathSeries, 12); }); // another level: the series is 5
		Assert.False(Play.Active("OfferPanel"));
		Assert.Equal(5, Get<int>(V.DeathSeries));
	}

	[Fact]
	public void EveryTenthDeathAsksForTheLargeBanner() {
		Open(0);
		for (int i = 1; i <= 10; i++) {
			// Play.Log collects the log written during the call; the series is reset each time so
			// the ten-death offer does not come up.
			string log = Play.Log(() => Play.Get<Worm>("Worm").Die());
			Set(V.DeathSeries, 0);
			Assert.Equal(i == 10, log.Contains("Large banner shown"));
			Play.Wait(2.1f);
		}
	}

	[Fact]
	public void TheSkinShopSelectsBuysRefusesAndCountsAds() {
		Worm w = Open(0, () => Set(V.Balance, 120));
		Shop shop = Find<Shop>();
		Play.Click("Skins");
		Assert.True(Play.Active("lblSelected1"));
		Assert.Equal(new[] { "100", "150" }, new[] { Play.Text("Price2"), Play.Text("Price3") });
		// Buying skin 2 for 100 leaves 20 coins and selects skin index 1; its price label is then
		// hidden.
		Play.Click("Slot2");
		Assert.Equal(20, Get<int>(V.Balance));
		Assert.Equal(1, Get<int>(V.SelectedSkin));
		Assert.Same(shop.skins[1].unbent, w.unbent);
		Assert.False(Play.Active("Price2"));
		Play.Click("Slot3"); // 150: too much
		Assert.Equal(20, Get<int>(V.Balance));
		Assert.Equal("20", Play.Text("lblBalance"));
		// Three Next clicks reach page 2, where slot 3 costs 250; two Prev clicks go back to page
		// 0.
		for (int i = 0; i < 3; i++)
			Play.Click("SkinNext");
		Assert.Equal(2, shop.currentPage);
		Assert.Equal("250", Play.Text("Price3"));
		Play.Click("SkinPrev");
		Play.Click("SkinPrev");
		Play.Click("Slot1");
		Assert.Equal(0, Get<int>(V.SelectedSkin));

		// ad mode: each watched ad counts toward the skin
		typeof(Shop).GetField("mode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(shop, 2);
		shop.ApplyCurrentPage();
		Assert.Equal("3", Play.Text("AdsLeft3"));
		Play.Click("Slot3");
		Assert.Equal("2", Play.Text("AdsLeft3"));
		Play.Click("Slot3");
		Play.Click("Slot3");
		// The third ad selects skin index 2 without spending coins.
		Assert.Equal(2, Get<int>(V.SelectedSkin));
		Assert.Equal(20, Get<int>(V.Balance));

		// a drag over a slot scrolls, it doesn't select
		SuperButton slot = Play.Get<SuperButton>("Slot1");
		// A 30-pixel horizontal drag between press and click counts as a scroll, so the click
		// selects nothing.
		var e = new UnityEngine.EventSystems.PointerEventData(null) { delta = new Vector2(30, 0) };
		slot.OnPointerDown(e);
		slot.OnDrag(e);
		slot.OnPointerClick(e);
		Assert.Equal(2, Get<int>(V.SelectedSkin));
		Play.Click("CloseShop");
		Assert.False(Play.Active("ShopPanel"));
	}

	[Fact]
	public void CloudsWrapParallaxAndCyberFollowTheCameraAndKeyISlowsTime() {
		Worm w = Run(0, 7);
		Transform cam = Camera.main.transform;
		Parallax layer = UnityEngine.Object.FindObjectsOfType<Parallax>().First(p => p.depth > 0.1f);
		float x0 = layer.transform.position.x;
		Play.Wait(0.5f);
		// With the tail placed at 7, after 0.5 s the camera is at x 11, and a layer of depth d has
		// moved 5·d.
		Assert.Equal(11, cam.position.x, 3);
		Assert.Equal(x0 + 5 * layer.depth, layer.transform.position.x, 3);
		Cyber cyber = Find<Cyber>();
		Assert.Equal(0.4f, cyber.progress, 3);
		w.transform.position = new Vector3(7.25f, 2, 0);
		Play.Wait(0.04f);
		// Progress rises from 0.4 at x 7 to 0.5 at 7.25, and the armature's animation time follows
		// the progress value.
		Assert.Equal(0.5f, cyber.progress, 3);
		Assert.Equal(0.5f, cyber.GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationState.currentTime, 3);

		Transform clouds = Play.Get<Transform>("Clouds");
		Play.Wait(20);
		// The clouds fall more than 9 units behind the camera within 20 s, then within one more
		// second wrap to more than 9 ahead.
		Assert.True(clouds.position.x < cam.position.x - 9);
		Play.Wait(1);
		Assert.True(clouds.position.x > cam.position.x + 9);

		Play.Frame();
		EngineRunner.PressKey(KeyCode.I);
		Play.Frame();
		Assert.Equal(0.1f, Time.timeScale);
		EngineRunner.PressKey(KeyCode.I);
		Play.Frame();
		Assert.Equal(1f, Time.timeScale);
	}
}
