/*
 * Drives the LevelSelect scene: level icons and the map scroll, lives refilled from a saved
 * timestamp, the timed reward jar, and the coin shop with its chained offers. Visit starts a later
 * visit with chosen saved values; Reload applies new values and loads the scene again. Both write
 * the values before the scene's first wait, so its startup reads them. Several tests read and
 * write MyPlayerPrefs values, such as the Balance and Lives keys, and compare them with label
 * texts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using V = MyPlayerPrefs.Variables;

// The level map: icons, lives refill, the reward jar and the coin shop.
public class LevelMapTests {

	static void Set<T>(V v, T val, string sub = "") => MyPlayerPrefs.SetValue(v, val, sub);
	static T Get<T>(V v, T def = default, string sub = "") => MyPlayerPrefs.GetValue(v, def, sub);
	static string Sprite(string name) => Play.Get<Image>(name).sprite.name;
	static bool Loading => UnityEngine.Object.FindObjectOfType<LoadingMenu>() != null;

	// A later visit (the first-visit pan already seen).
	static void Visit(Action prefs = null) {
		Play.Start("LevelSelect");
		// Marking the map as seen skips the first-visit pan, which blocks the map for about 6 s.
		Set(V.IsMapShowed, true);
		prefs?.Invoke();
		Play.Wait(0.1f);
	}

	static void Reload(Action prefs) {
		// Values are written before LoadScene so the new scene reads them at startup.
		prefs();
		SceneManager.LoadScene("LevelSelect");
		Play.Wait(1); // the lives refill reads the saved lives once a second
	}

	[Fact]
	public void MapShowsSavedProgressAndAnOpenLevelLoadsGame() {
		Visit(() => {
			Set(V.Balance, 120); Set(V.ReturnMoney, 30); Set(V.CurrentLevel, 2);
			Set(V.IsLevelPassed, true, "0"); Set(V.IsLevelWStar, true, "0"); Set(V.BestTime, 75, "0");
			Set(V.IsLevelOpened, true, "1"); Set(V.IsLevelPassed, true, "1"); Set(V.IsLevelOpened, true, "2");
		});
		// The 30 of ReturnMoney is added to the 120 balance, giving 150, and cleared to 0.
		Assert.Equal("150", Play.Text("lblBalance"));
		Assert.Equal(0, Get<int>(V.ReturnMoney));
		Assert.Equal("x30", Play.Text("lblLives"));
		// Icons follow the saved flags: level 0 star, 1 passed, 2 opened but not passed
		// ("started"), 3 locked.
		Assert.Equal(new[] { "star", "passed", "started", "locked" }, new[] { 1, 2, 3, 4 }.Select(i => Sprite("Level" + i + "Icon")));
		// A best time of 75 s is shown as 01:15.
		Assert.Equal("01:15", Play.Get<LevelIcon>("Level1Icon").lblTime.text);
		Assert.False(Play.Get<LevelIcon>("Level3Icon").levelNum.gameObject.activeSelf);
		Assert.Equal(Play.Get<Transform>("Level3Icon").position, Play.Get<Transform>("DancingWorm").position);
		Play.Click("Level4Icon");
		Assert.False(Loading);
		Play.Click("Level2Icon");
		Assert.True(Loading);
		// Clicking Level2Icon saves level index 1 and loads Game; the locked Level4Icon loads
		// nothing.
		Assert.Equal(1, Get<int>(V.CurrentLevel));
		Play.Wait(0.2f);
		Assert.Equal("Game", Play.Scene);
	}

	[Fact]
	public void FirstVisitPansTheMapAndNoLivesRefusePlay() {
		Play.Start("LevelSelect");
		Play.Wait(0.1f);
		LevelSelect ls = Play.Get<LevelSelect>("Canvas");
		Assert.True(ls.block.activeSelf);
		// The pan runs from 0 to about 0.5 after 3 s and to 1 after 6 s; IsMapShowed is saved only
		// once it ends.
		Assert.Equal(0, ls.scroller.value);
		Play.Wait(3);
		Assert.InRange(ls.scroller.value, 0.4f, 0.6f);
		Assert.False(Get<bool>(V.IsMapShowed));
		Play.Wait(3);
		Assert.False(ls.block.activeSelf);
		Assert.Equal(1, ls.scroller.value);
		Assert.True(Get<bool>(V.IsMapShowed));

		Play.Click("BtnBack");
		Assert.Equal("FirstScene", Play.Scene);
		Reload(() => { Set(V.Lives, 0); Set(V.CurrentLevel, 7); });
		ls = Play.Get<LevelSelect>("Canvas");
		Assert.False(ls.block.activeSelf);
		// With current level 7 the map opens at 1 - 7/11, about 0.364, with no pan.
		Assert.Equal(1 - 7 / 11f, ls.scroller.value, 3);
		Assert.True(Play.Active("PnlNoLives"));
		Play.Click("BtnClosePnlNoLives");
		Play.Click("Level1Icon");
		Assert.True(Play.Active("PnlNoLives"));
		Play.Click("BtnClosePnlNoLives");
		Play.Click("BtnMultiplayer");
		Play.Frame();
		Assert.True(Play.Active("PnlNoLives"));
		Assert.False(Loading);
		Assert.Equal("LevelSelect", Play.Scene);
	}

	[Fact]
	public void LivesRefillForTheTimeSinceTheSavedTimestamp() {
		Visit(() => { Set(V.Lives, 25); Set(V.LastTimeStamp, DateTime.Now.AddSeconds(-250).ToString()); });
		// 250 s at the 120 s a life implied by the heart fill: two lives are added (25 to 27) and
		// 10 s count toward the next, leaving about 110 s.
		Assert.Equal("x27", Play.Text("lblLives"));
		Assert.Equal(27, Get<int>(V.Lives));
		float left = LivesRecoverer.Instance().timeToNextLive;
		Assert.InRange(left, 105, 111);
		Assert.Equal(1 - left / 120, Play.Get<Image>("RedHeart").fillAmount, 3);
		Assert.True(Play.Active("lblPlusOne"));
	}

	[Fact]
	public void LivesStopAtTheMaximumAndInfiniteLivesNeedNoRefill() {
		Visit(() => { Set(V.Lives, 29); Set(V.LastTimeStamp, DateTime.Now.AddSeconds(-600).ToString()); });
		// 29 plus 600/120 = 5 would give 34, capped at 30; with a full count the saved timestamp
		// is removed within a second.
		Assert.Equal(30, Get<int>(V.Lives));
		Assert.Equal(1, Play.Get<Image>("RedHeart").fillAmount);
		Assert.False(Play.Active("lblPlusOne"));
		Play.Wait(1);
		Assert.False(MyPlayerPrefs.HasKey(V.LastTimeStamp));

		Visit(() => Set(V.IsInfinityLives, true));
		// With infinite lives the refill's count stays 0 while 9999 is saved, and a level still
		// loads.
		Assert.Equal(0, LivesRecoverer.Instance().lives);
		Assert.False(Play.Active("lblLives"));
		Assert.True(Play.Active("imgInfinity"));
		Assert.True(LivesRecoverer.Instance().infinitLives);
		Assert.Equal(9999, Get<int>(V.Lives));
		Play.Click("Level1Icon");
		Assert.True(Loading);
	}

	[Fact]
	public void FreeJarOpensAndAddsItsReward() {
		Play.Start("LevelSelect");
		Play.Wait(0.1f);
		Assert.Equal("FREE", Play.Text("lblJarTimer"));
		Play.Click("BtnJar");
		Play.Click("BtnOpenJar");
		int coins = Get<int>(V.Balance);
		// The free jar gives 5 to 10 coins and 1 to 5 lives on top of 30.
		Assert.InRange(coins, 5, 10);
		Assert.Equal("" + coins, Play.Text("lblBalance"));
		Assert.Equal("x" + coins, Play.Text("lblCoinsPrize"));
		Assert.InRange(Get<int>(V.Lives), 31, 35);
		Play.Wait(2);
		Assert.False(Play.Active("TakePrizePanel"));
		// Once it is opened the jar timer restarts at 59 minutes and a click offers to open it
		// now.
		Assert.StartsWith("59:", Play.Text("lblJarTimer"));
		Play.Click("BtnJar");
		Assert.True(Play.Active("OpenJarNowPanel"));
	}

	[Fact]
	public void JarTimerPaidJarsAndRandomRewards() {
		// The jar is not free for 90 s more, so the timer reads "01:" and a click offers to open
		// it now.
		Visit(() => { Set(V.IsJarAvaliable, false); Set(V.NewJarTime, DateTime.Now.AddSeconds(90).ToString()); Set(V.Balance, 40); });
		Assert.StartsWith("01:", Play.Text("lblJarTimer"));
		Play.Click("BtnJar");
		Assert.False(Play.Active("TakePrizePanel"));
		Assert.True(Play.Active("OpenJarNowPanel"));
		Play.Click("BtnCloseOpenJarNowPanel");
		Play.Click("BtnShop");
		Play.Click("BtnJarSmall");
		Assert.False(Play.Active("TakePrizePanel"));
		// The small jar is refused at 40 coins; at 60 it costs 50 and leaves 10, and opening it
		// brings the lives to 40.
		Assert.Equal(40, Get<int>(V.Balance));
		Set(V.Balance, 60);
		Play.Click("BtnJarSmall");
		Assert.Equal(10, Get<int>(V.Balance));
		Play.Click("BtnOpenJar");
		Assert.Equal(40, Get<int>(V.Lives));
		Assert.StartsWith("01:", Play.Text("lblJarTimer"));

		Reload(() => Set(V.NewJarTime, DateTime.Now.AddSeconds(-1).ToString()));
		Assert.Equal("FREE", Play.Text("lblJarTimer"));
		// With infinite lives the free jar gives more coins and no lives; then the ad opens it again.
		Set(V.IsInfinityLives, true);
		// With infinite lives the jar gives 15 to 30 coins and no lives; the second opening needs
		// an ad first.
		for (int i = 0; i < 2; i++) {
			int lives = Get<int>(V.Lives), coins = Get<int>(V.Balance);
			Play.Click("BtnJar");
			if (i > 0)
				Play.Click("BtnWatchAd");
			Play.Click("BtnOpenJar");
			Assert.Equal(lives, Get<int>(V.Lives));
			Assert.InRange(Get<int>(V.Balance) - coins, 15, 30);
		}

		// A jar whose reward is infinite lives turns them on.
		Reload(() => Set(V.IsInfinityLives, false));
		JarController jar = Play.Get<JarController>("JarController");
		// A reward of 10000 lives, shown with index 3, switches infinite lives on and saves 9999.
		jar.rewards.Add(new JarController.JarReward { lives = 10000, standAnim = 2, openAnim = 3 });
		jar.ShowTakePrizePanel(3);
		Play.Click("BtnOpenJar");
		Assert.True(Get<bool>(V.IsInfinityLives) && LivesRecoverer.Instance().infinitLives);
		Assert.Equal(9999, Get<int>(V.Lives));
		Assert.True(Play.Active("imgInfinity") && Play.Active("imgPrizeInfinity"));
	}

	[Fact]
	public void ShopShowsPricesAndTheStoreDeclines() {
		Visit();
		Play.Click("BtnShop");
		Play.Wait(0.1f);
		Assert.Equal("$4.99", Play.Text("lblPrice800coins"));
		// A press that ends in neither a click nor an exit leaves the next one the button's size.
		Transform button = Play.Get<Transform>("Btn800Coins");
		Vector3 size = button.localScale;
		// A press with no release must not leave the button shrunk when the following click ends.
		Play.Get<SuperButton>("Btn800Coins").OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
		Play.Click("Btn800Coins");
		Assert.Equal(size, button.localScale);
		// The purchase was started, since its callback is set, but declined, so no coins arrive
		// and the IAP block is hidden again.
		Assert.NotNull(IAPController.Instance().onPurchaseComplete);
		Assert.Equal(0, Get<int>(V.Balance));
		Assert.Equal("0", Play.Text("lblBalance"));
		Assert.False(Play.Active("IAPBlock"));
		Play.Click("BtnShopClose");
		Assert.False(Play.Active("Shop"));
	}

	[Fact]
	public void ProgressiveOffersLockUnlockAndExpire() {
		// Offer 1 is bought and offer 2's timer runs 30 more minutes, so only offer 2 is open and
		// the first shows as done.
		Visit(() => { Set(V.IsIAPBuyed, true, "0"); Set(V.PIAPExpiretime, DateTime.Now.AddMinutes(30).ToString(), "1"); });
		Play.Click("BtnShop");
		ProgressiveIAP[] o = new[] { 1, 2, 3 }.Select(i => Play.Get<ProgressiveIAP>("BtnOffer" + i)).ToArray();
		Assert.Equal(new[] { false, true, false }, o.Select(p => p.avaliable));
		Assert.True(Play.Active("imgOK1"));
		Assert.StartsWith("29:", Play.Text("lblTimer2"));
		Assert.Equal("redArrow", Sprite("Arrow1"));
		Assert.True(Play.Get<IAPArrow>("Arrow1").move);
		Assert.Equal("whiteArrow", Sprite("Arrow2"));
		Assert.Equal("grayCoin", Sprite("imgCoin3"));
		Assert.False(Play.Active("lblPrice300coins"));
		Play.Click("BtnOffer3");
		Assert.Null(IAPController.Instance().onPurchaseComplete);

		Play.Click("BtnShopClose");
		// Once offer 2 expires the chain restarts at offer 1, and the bought flag and expiry key
		// are removed.
		Set(V.PIAPExpiretime, DateTime.Now.AddSeconds(-1).ToString(), "1");
		Play.Click("BtnShop");
		Assert.Equal(new[] { true, false, false }, o.Select(p => p.avaliable));
		Assert.False(Get<bool>(V.IsIAPBuyed, true, "0"));
		Assert.False(MyPlayerPrefs.HasKey(V.PIAPExpiretime, "1"));
		Assert.False(Play.Active("imgTimer2"));
	}

	[Fact]
	public void PaidStoreGrantsEachProductOnAMobilePlatform() {
		Visit();
		// Both switches are put back in finally so later tests get the declining store and the
		// LinuxPlayer platform.
		FakeStore.PaidForTest = true;
		EngineRunner.Platform = RuntimePlatform.Android;
		try {
			Play.Click("BtnShop");
			// The three offers in turn, then one coin pack.
			int[] coins = { 100, 200, 300, 800 };
			int balance = 0;
			for (int i = 0; i < coins.Length; i++) {
				Play.Click(i < 3 ? "BtnOffer" + (i + 1) : "Btn" + coins[i] + "Coins");
				balance += coins[i];
				Assert.Equal(balance, Get<int>(V.Balance));
				if (i < 2) {
					Assert.True(Play.Get<ProgressiveIAP>("BtnOffer" + (i + 2)).avaliable);
					Assert.True(MyPlayerPrefs.HasKey(V.PIAPExpiretime, "" + (i + 1)));
				}
			}
			// Buying the last offer starts the chain again.
			Assert.True(Play.Get<ProgressiveIAP>("BtnOffer1").avaliable);
			Assert.False(Play.Get<ProgressiveIAP>("BtnOffer2").avaliable);
			Assert.Equal("" + balance, Play.Text("lblBalance"));

			Play.Click("BtnInfiniteLives");
			Assert.True(Get<bool>(V.IsInfinityLives));
			Assert.Equal(9999, Get<int>(V.Lives));
			Assert.True(Play.Active("imgInfinity"));
			Assert.False(Play.Active("lblLives"));
			Assert.False(Play.Active("LivesPanel"));
			// With the lives panel hidden, the shop panel sits at y 200.
			Assert.Equal(200, Play.Get<RectTransform>("IapPanel").anchoredPosition.y);
		} finally {
			FakeStore.PaidForTest = false;
			EngineRunner.Platform = RuntimePlatform.LinuxPlayer;
		}
	}
}
