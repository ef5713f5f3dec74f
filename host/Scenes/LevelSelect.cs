/*
 * Builds the level map scene and its coin shop in code. The three product tables are read by one
 * index: each price is registered with FakeStore before the IAPController is built, and MapIap
 * gives each purchase its iapid, a price label and, when it grants coins, a listener that pays
 * them. MapShop assembles the scrolling shop list from the offers, infinite lives, coin packs and
 * jars, while small helpers build its items, panels, input blocks and named sprites. Panels are
 * added in drawing order, and most of them start hidden.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static partial class Scenes {

	// The store's products in IAPController's order (index = iapid), their prices and what each grants.
	static readonly string[] mapProducts = { "100coins", "200coins", "300coins", "800coins", "1000coins", "1200coins", "4000coins", "4500coins", "5000coins", "infinitlifes" };
	static readonly string[] mapPrices = { "$0.99", "$1.99", "$2.99", "$4.99", "$5.99", "$6.99", "$14.99", "$16.99", "$19.99", "$9.99" };
	/// <summary>
	/// Prices and coins share mapProducts' index; infinitlifes grants 0 coins, so it gets no coin
	/// listener.
	/// </summary>
	static readonly int[] mapCoins = { 100, 200, 300, 800, 1000, 1200, 4000, 4500, 5000, 0 };

	/// <summary>
	/// The level map: 12 level icons on the map, the lives heart, the reward jar and the coin shop
	/// (a chain of three progressive offers, infinite lives, coin packs, paid jars).
	/// </summary>
	static void LevelSelect() {
		Build.Common();
		// Each price is parsed without its dollar sign in the invariant culture: "$4.99" gives
		// 4.99m whatever the machine's decimal separator.
		for (int i = 0; i < mapProducts.Length; i++)
			FakeStore.SetPrice(mapProducts[i], mapPrices[i], decimal.Parse(mapPrices[i].Substring(1), System.Globalization.CultureInfo.InvariantCulture));
		// It keeps itself across loads: one for the whole run, as with the menu manager.
		if (UnityEngine.Object.FindObjectOfType<LivesRecoverer>() == null)
			Build.Add<LivesRecoverer>("LivesRecoverer");
		Transform canvas = Build.Ui("Canvas", null).transform;
		LevelSelect ls = canvas.gameObject.AddComponent<LevelSelect>();
		ls.music = Build.Clip("LevelSelectMusic", 60);
		ls.scroller = Build.Ui("Scrollbar", canvas, 600, 0).AddComponent<Scrollbar>();

		// The map, 1000x3000 art on a 500-wide view; levels run from the top down.
		Image map = Build.Image("Map", canvas);
		map.sprite = Build.Sprite(1000, 3000);
		ls.map = (RectTransform)map.transform;
		ls.map.sizeDelta = new Vector2(500, 1500);
		ls.points = new List<RectTransform>();
		// Twelve points zigzag between x -100 and 100 and step down 120 each: point 1 at y 660,
		// point 12 at 660 - 1320 = -660, inside the 1500-high map.
		for (int i = 0; i < 12; i++)
			ls.points.Add((RectTransform)Build.Ui("Point" + (i + 1), ls.map, i % 2 == 0 ? -100 : 100, 660 - 120 * i).transform);
		// One level icon is built as a template: its sprites are set, then it is hidden and stored
		// as levelIconPrefab.
		Button iconButton = Build.Button("LevelIcon", ls.map);
		LevelIcon icon = iconButton.gameObject.AddComponent<LevelIcon>();
		iconButton.onClick.AddListener(icon.Play);
		icon.img = iconButton.GetComponent<Image>();
		icon.levelNum = Build.Label("lblNum", icon.transform, "1");
		icon.imgTime = Build.Image("imgTime", icon.transform, 0, -60);
		icon.lblTime = Build.Label("lblTime", icon.imgTime.transform);
		icon.imgTime.gameObject.SetActive(false);
		icon.unstarted = MapSprite("locked");
		icon.started = MapSprite("started");
		icon.passed = MapSprite("passed");
		icon.withStar = MapSprite("star");
		ls.levelIconPrefab = (RectTransform)icon.transform;
		icon.gameObject.SetActive(false);
		ls.dancingWorm = (RectTransform)Build.Image("DancingWorm", ls.map).transform;
		ls.PlaceIcons(); // the editor button's result, as saved in the scene

		ls.lblBalance = Build.Label("lblBalance", canvas, "0", -150, 650);
		ls.redHeart = Build.Image("RedHeart", canvas, 100, 650);
		ls.plusOne = Build.Label("lblPlusOne", ls.redHeart.transform, "+1");
		// The lives label and the infinity image share one place; the image starts hidden.
		ls.lblLives = Build.Label("lblLives", canvas, "x30", 150, 650);
		ls.imgInfinity = Build.Image("imgInfinity", canvas, 150, 650);
		ls.imgInfinity.gameObject.SetActive(false);
		Build.Button("BtnBack", canvas, ls.FirstScene);
		Build.Button("BtnMultiplayer", canvas, ls.Multiplayer);

		JarController jar = Build.Add<JarController>("JarController", canvas);
		// The jar button asks for reward 0, the free jar; the shop's jar items ask for 1 and 2.
		Button btnJar = Build.Button("BtnJar", canvas, () => jar.ShowTakePrizePanel(0));
		jar.jarIcon = btnJar.gameObject.AddComponent<Animator>();
		jar.jarIcon.AddClip(new AnimationClip { name = "Shake", length = 1 });
		jar.jarIcon.enabled = false;
		jar.lblTimer = Build.Label("lblJarTimer", btnJar.transform);
		jar.lblBalance = ls.lblBalance;

		// MapShop copies ls.lblBalance, so it must come after that label is made.
		MainShop shop = MapShop(ls, jar);
		Build.Button("BtnBuyCoins", canvas, shop.OpenBuyCoinsMenu);
		Build.Button("BtnShop", canvas, shop.Open);

		// The jar's panels, drawn above the shop.
		GameObject take = Build.Ui("TakePrizePanel", canvas);
		jar.takePrizePanel = take;
		jar.jar = Build.Armature("Jar", take.transform, 0, 0, ("stand", 1), ("open", 1.5f), ("stand_gold", 1), ("open_gold", 1.5f));
		jar.btnOpenJar = Build.Button("BtnOpenJar", take.transform, jar.OpenJar).gameObject;
		jar.prize = Build.Ui("Prize", take.transform, 0, 150).AddComponent<Animator>();
		jar.prize.AddClip(new AnimationClip { name = "Appear", length = 0.5f });
		jar.lblLivesPrize = Build.Label("lblLivesPrize", jar.prize.transform);
		jar.lblCoinsPrize = Build.Label("lblCoinsPrize", jar.prize.transform);
		jar.imgInfinity = Build.Image("imgPrizeInfinity", jar.prize.transform);
		// Free: random lives and coins; paid: 10 lives for 50 coins, 30 lives and 20 coins for 100.
		jar.rewards = new List<JarController.JarReward> {
			new JarController.JarReward { lives = -1, coins = -1, standAnim = 0, openAnim = 1 },
			new JarController.JarReward { lives = 10, standAnim = 2, openAnim = 3, price = 50 },
			new JarController.JarReward { lives = 30, coins = 20, standAnim = 2, openAnim = 3, price = 100 } };
		take.SetActive(false);
		GameObject offer = MapPanel("OpenJarNowPanel", canvas, "The jar opens in a while. Watch an ad to open it now?");
		jar.openJarNowPanel = offer;
		// The watch-ad button gets two actions, the closing lambda and jar.OpenJarNow.
		Build.Button("BtnWatchAd", offer.transform, () => offer.SetActive(false), jar.OpenJarNow);
		GameObject noAds = MapPanel("NoAdsPanel", canvas, "No ads available right now.");
		jar.noAdsPanel = noAds;

		GameObject noLives = MapPanel("PnlNoLives", canvas, "No lives left! Wait for the heart, open the jar or buy more.");
		ls.pnlNoLives = noLives;
		Build.Button("BtnNoLivesShop", noLives.transform, () => noLives.SetActive(false), shop.OpenBuyCoinsMenu);

		// The two input blocks are added to the canvas last, so they sit above everything else;
		// IAPController keeps one, LevelSelect the other.
		IAPController iapc = Build.Add<IAPController>("IAPController", canvas);
		iapc.block = MapBlock("IAPBlock", canvas);
		ls.block = MapBlock("Block", canvas);
	}

	/// <summary>
	/// Builds the hidden shop under the map's canvas and fills shop.iaps so that entry k has iapid
	/// k: offers 0 to 2, coin packs 3 to 8 and infinite lives 9.
	/// </summary>
	static MainShop MapShop(LevelSelect ls, JarController jar) {
		MainShop shop = Build.Ui("Shop", ls.transform).AddComponent<MainShop>();
		shop.jarController = jar;
		shop.goldCoin = MapSprite("goldCoin");
		shop.grayCoin = MapSprite("grayCoin");
		shop.goldArrow = MapSprite("goldArrow");
		shop.redArrow = MapSprite("redArrow");
		shop.whiteArrow = MapSprite("whiteArrow");
		shop.greenDollar = MapSprite("greenDollar");
		shop.grayDollar = MapSprite("grayDollar");
		shop.lblBalance = ls.lblBalance;
		shop.prices = new List<Text>();
		Build.Button("BtnShopClose", shop.transform, shop.Open);
		shop.scroll = Build.Ui("ShopScroll", shop.transform).AddComponent<ScrollRect>();
		RectTransform content = (RectTransform)Build.Ui("ShopContent", shop.scroll.transform).transform;
		// The content is 1600 high, and the four panels run down it at y 650, 400, 0 and -550.
		content.sizeDelta = new Vector2(500, 1600);
		shop.scroll.content = content;
		IAP[] iaps = new IAP[mapProducts.Length];

		// The progressive offers: each opens once the one before is bought, for 60 minutes.
		Transform offers = MapRect("OffersPanel", content, 650, 300);
		ProgressiveIAP prev = null;
		for (int i = 0; i < 3; i++) {
			// Offers sit at x -160, 0 and 160; the two arrows go between them at -80 and 80, one
			// after each offer except the last.
			ProgressiveIAP p = MapIap<ProgressiveIAP>(shop, offers, i, "BtnOffer" + (i + 1), -160 + 160 * i);
			p.controller = shop;
			p.img = Build.Image("imgCoin" + (i + 1), p.transform);
			p.imgOK = Build.Image("imgOK" + (i + 1), p.transform);
			p.lblReward = Build.Label("lblReward" + (i + 1), p.transform, "x" + mapCoins[i]);
			p.iconPrice = Build.Image("iconPrice" + (i + 1), p.transform);
			p.iconPrice.sprite = shop.greenDollar;
			p.imgTimer = Build.Image("imgTimer" + (i + 1), p.transform, 0, 60);
			p.lblTimer = Build.Label("lblTimer" + (i + 1), p.imgTimer.transform);
			if (i < 2) {
				p.arrowNext = Build.Image("Arrow" + (i + 1), offers, -80 + 160 * i, 0);
				p.arrowNext.gameObject.AddComponent<IAPArrow>();
			}
			if (prev == null)
				typeof(ProgressiveIAP).GetField("first", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p, true);
			else {
				// Each later offer links back to the one before it, and that one forward to it,
				// giving the chain 0, 1, 2.
				p.prev = prev;
				prev.next = p;
			}
			prev = p;
			iaps[i] = p;
		}

		// Infinite lives; LevelSelect removes this panel once they are bought.
		ls.livesPanel = MapRect("LivesPanel", content, 400, 200);
		iaps[9] = MapIap<IAP>(shop, ls.livesPanel, 9, "BtnInfiniteLives", 0);
		iaps[9].onPurchased.AddListener(ls.InfinityLives);
		ls.iapPanel = MapRect("IapPanel", content, 0, 600);
		for (int i = 3; i < 9; i++)
			iaps[i] = MapIap<IAP>(shop, ls.iapPanel, i, "Btn" + mapCoins[i] + "Coins", -150 + 100 * (i - 3));
		shop.iaps = new List<IAP>(iaps);

		// Jars for coins, at the end of the list.
		RectTransform jars = MapRect("JarsPanel", content, -550, 200);
		MapItem("BtnJarSmall", shop, jars, () => jar.ShowTakePrizePanel(1), "10 lives: 50 coins");
		MapItem("BtnJarBig", shop, jars, () => jar.ShowTakePrizePanel(2), "30 lives + 20 coins: 100 coins");
		shop.gameObject.SetActive(false);
		return shop;
	}

	// One purchase in the shop's list: a SuperButton that asks the shop to buy it.
	static T MapIap<T>(MainShop shop, Transform parent, int id, string name, float x) where T : IAP {
		SuperButton b = MapItem(name, shop, parent, null, null);
		b.transform.localPosition = new Vector3(x, 0, 0);
		T iap = b.gameObject.AddComponent<T>();
		iap.iapid = id;
		iap.avaliable = true;
		iap.lblPrice = Build.Label("lblPrice" + mapProducts[id], b.transform, "", 0, -50);
		iap.onPurchased = new UnityEvent();
		// Only products that grant coins get a GetMoney listener; id 0, for example, pays 100.
		if (mapCoins[id] > 0) {
			int coins = mapCoins[id];
			iap.onPurchased.AddListener(() => shop.GetMoney(coins));
		}
		// A click hands this purchase component to shop.BuyIAP.
		b.onClick.AddListener(() => shop.BuyIAP(iap));
		return iap;
	}

	static SuperButton MapItem(string name, MainShop shop, Transform parent, UnityAction onClick, string text) {
		// With no action, the overload without one is used.
		SuperButton b = onClick == null ? Build.SuperButton(name, parent) : Build.SuperButton(name, parent, onClick);
		b.passToMonoBehaviour = shop.scroll;
		if (text != null)
			Build.Label("lbl" + name, b.transform, text);
		return b;
	}

	static RectTransform MapRect(string name, Transform parent, float y, float h) {
		RectTransform rt = (RectTransform)Build.Ui(name, parent, 0, y).transform;
		rt.sizeDelta = new Vector2(500, h);
		return rt;
	}

	// An inactive dialog with its text and a close button.
	static GameObject MapPanel(string name, Transform parent, string text) {
		GameObject panel = Build.Image(name, parent).gameObject;
		Build.Label("lbl" + name, panel.transform, text);
		Build.Button("BtnClose" + name, panel.transform, () => panel.SetActive(false));
		panel.SetActive(false);
		return panel;
	}

	// A full-screen image that blocks input while active (not a button: a tap does nothing).
	static GameObject MapBlock(string name, Transform parent) {
		Image img = Build.Image(name, parent);
		((RectTransform)img.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		img.gameObject.SetActive(false);
		return img.gameObject;
	}

	static Sprite MapSprite(string name) {
		Sprite s = Build.Sprite();
		s.name = name;
		return s;
	}
}
