/*
 * Drives one level run. Start loads the saved level, builds it, picks zone music and fills the
 * start menu. StartPlaying activates obstacles and frees the worm; Finish saves best time, star
 * and reward and shows a win menu; OnWormDeath updates deaths and lives and reloads the scene.
 * Progress is kept in MyPlayerPrefs, so each reload rereads it, and a saved death streak triggers
 * an ad-paid booster offer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	public static GameController instance;
	public Worm worm;
	public Tank tank;

	public Text lblTimer;
	float time;
	bool playing;

	public InGameMenu startMenu;
	public WinMenu winMenu;
	public WinMenu winMenuStar;
	public LevelGenerator generator;

	public List<LevelData> levels;
	public int currentLevel;
	int prevLevel;

	/// <summary>
	/// Deaths in a row, saved as DeathSeries; reaching numDeathForBooster makes the next Start
	/// offer a booster.
	/// </summary>
	int deathSeries;

	public bool testLevel;


	/// <summary>
	/// Current zone
	/// </summary>
	[HideInInspector]
	public int levelZone;

	public Progress progress;

	public List<AudioClip> music;

	public Text lblBalance;

	public GameObject offerBoosterPanel;
	public Image offeredBoosterImage;
	public Sprite offeredShield;
	public Sprite offeredTank;

	public GameObject btnShield;
	public GameObject btnTank;

	int numDeathForBooster = 10;

	/// <summary>
	/// Best time read in Finish before it is overwritten, so ShowWinMenu still compares against the
	/// old record.
	/// </summary>
	int prevBestTime;

	void Awake() {
		instance = this;
	}

	void Start () {
		currentLevel = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.CurrentLevel, 0);
		prevLevel = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.PrevLevel, 0);
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.PrevLevel, currentLevel);
		deathSeries = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.DeathSeries, 0);
		// Moving to a different level resets the streak to 5, so five deaths in a row on it reach
		// the threshold of 10.
		if (currentLevel!=prevLevel) {
			deathSeries = 5;
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.DeathSeries, 5);
		}
		if (deathSeries>=numDeathForBooster) {
			OfferBooster();
		}

		// The worm stays frozen until LetsWorm runs after StartPlaying.
		worm.disableControl = true;

		// A test level keeps whatever LevelData is already assigned to the generator.
		if (!testLevel) {
			generator.levelData = levels[currentLevel];
		}

		generator.BuildLevel();

		levelZone = generator.levelData.zone;
		// Music switches only for a valid zone and only if that track is not already playing, so
		// reloads don't restart it.
		if (levelZone<music.Count && levelZone>=0 && MonoSingleton<MusicPlayer>.Instance().IsPlaying(music[levelZone])==false) {
			MonoSingleton<MusicPlayer>.Instance().StopAll();
			MonoSingleton<MusicPlayer>.Instance().Play(music[levelZone],true,true);
		}

		// -1 means the level has no recorded time.
		int bestTime = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.BestTime,-1,""+currentLevel);
		int starTime = generator.levelData.starTime;
		int deaths = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.NumDeath,0,""+currentLevel);
		// A player with no saved lives starts with the maximum.
		int lives = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives,Settings.maxLives);


		if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false)) {
			// Infinite lives are shown as 9999.
			lives = 9999;
		}

		startMenu.SetData(currentLevel+1, lives, deaths, bestTime, starTime);
		progress.Init();
		btnShield.SetActive(true);
		btnTank.SetActive(true);
	}

	public void OfferBooster() {
		// Without a ready unskippable video nothing is offered and the streak is kept, so the
		// offer is retried on the next Start.
		if (!AdsController.Instance().IsAdReady(AdsProvider.AdType.unskipablevideo)) {
			return;
		}

		// Range(0,100) gives 0 to 99, so values 0 to 69 pick the shield, a 70% chance.
		if (Random.Range(0,100)<70) {
			offeredBoosterImage.sprite = offeredShield;
		}
		else {
			offeredBoosterImage.sprite = offeredTank;
		}
		offerBoosterPanel.SetActive(true);
		// Any shown offer resets the streak, whether or not the player accepts it.
		deathSeries = 0;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.DeathSeries, 0);

	}

	public void BoosterForAd() {
		ButtonSound.PlayYes();
		// The booster is granted only if the ad callback reports success; which one is read back
		// from the panel sprite.
		AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, (b) => {
			if (b) {
				if (offeredBoosterImage.sprite == offeredShield) {
					worm.Shield(true);
					btnShield.SetActive(false);
				}
				else {
					tank.Apply();
					btnTank.SetActive(false);
				}
			}
		});
		// The panel closes as soon as the ad is requested, not when it ends.
		offerBoosterPanel.SetActive(false);

	}
	
	void Update () {
		if (playing) {
			time+=Time.deltaTime;
		}
		if (lblTimer!=null) {
			// Shows whole seconds; time counts only while playing, so it freezes at Finish.
			lblTimer.text = SecondsToTime.Convert((int)time);
		}
	}
	public void Restart() {
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0,SFXLibrary.instance.tapSFX.Count)]);
		int lives = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives,Settings.maxLives);
		// With no lives left, and lives not infinite, restarting goes to level select instead.
		if (lives>0 || MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false)) {
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
		else {
			MainMenu();
		}
	}
	public void RestartOnDeath() {
		int lives = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives,Settings.maxLives);
		if (lives>0 || MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false)) {
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
		else {
			MainMenu();
		}
	}
	public void StartPlaying() {
		// Obstacles activate at once, while the worm is released after a short delay through
		// Invoke.
		Invoke("LetsWorm",0.01f);
		Obstacle[] obstacles = FindObjectsOfType<Obstacle>();
		for(int i = 0; i < obstacles.Length; i++) {
			obstacles[i].Activate();
		}
	}
	void LetsWorm() {
		playing = true;
		worm.disableControl = false;
		tank.Run();

		// ReturnMoney is zeroed when play begins, so it only holds booster prices added after this
		// point.
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.ReturnMoney,0);
	}

	public void Shield() {
		int balance = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance,0);
		// Refused with the no sound if a shield is already on or the balance is below the price;
		// otherwise the price is deducted and added to ReturnMoney.
		if (worm.withShield ||
		    balance<Settings.shieldPrice) {
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
			return;
		}
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.buySFX);
		balance-=Settings.shieldPrice;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance,balance);
		lblBalance.text = ""+balance;
		worm.Shield(true);
		btnShield.SetActive(false);

		int returnMoney = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.ReturnMoney,0);
		returnMoney+=Settings.shieldPrice;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.ReturnMoney,returnMoney);
	}

	public void Tank() {
		int balance = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance,0);
		// Same purchase flow as Shield; a tank GameObject that is already active blocks the
		// purchase.
		if (tank.gameObject.activeSelf ||
		    balance<Settings.tankPrice) {
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
			return;
		}
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.buySFX);
		balance-=Settings.tankPrice;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance,balance);
		lblBalance.text = ""+balance;
		tank.Apply();
		btnTank.SetActive(false);

		int returnMoney = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.ReturnMoney,0);
		returnMoney+=Settings.tankPrice;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.ReturnMoney,returnMoney);
	}

	public void ApplySkin(Shop.Skin skin) {
		worm.Applyskin(skin);
	}


	public void Finish() {
		worm.disableControl = true;
		worm.immortal = true;	
		playing = false;
		MonoSingleton<MusicPlayer>.Instance().StopAll();
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.win);

		prevBestTime = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.BestTime,-1,""+currentLevel);
		// Float time is compared with the saved whole seconds and stored truncated: 28.7 s beats a
		// record of 29 and is saved as 28.
		if (time<prevBestTime || prevBestTime<0) {
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.BestTime, (int)time,""+currentLevel);
		}

		// Unlocks the next level index and records whether this is the first pass, for the
		// analytics event below.
		MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsLevelOpened,true,""+(currentLevel+1));
		bool isFirstTime = !MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsLevelPassed,false,""+currentLevel);
		MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsLevelPassed,true,""+currentLevel);

		int reward = 0;
		// The reward is paid only the first time the star time is met. With starTime 30, a 28 s
		// run pays after a best of 35 or none, but not after a best of 29, though the star flag is
		// set either way.
		if ((int)time<=generator.levelData.starTime) {
			if (prevBestTime>generator.levelData.starTime || prevBestTime<0) {
				reward = generator.levelData.reward;
			}
			MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsLevelWStar,true,""+currentLevel);
		}

		int balance = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance);
		balance+=reward;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance,balance);

		if (isFirstTime) {
			Analytics.SendEvent("LevelPassed", "LevelNum", this.currentLevel);
		}


		Invoke("ShowWinMenu",1f);
	}
	void ShowWinMenu() {
		int reward = 0;
		int starTime = generator.levelData.starTime;
		int deaths = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.NumDeath,0,""+currentLevel);
		// Repeats the star test from Finish so the star menu appears exactly when a reward was
		// paid.
		bool gotStar = (int)time<=starTime && (prevBestTime<0 || prevBestTime>starTime);
		bool isLastLevel = currentLevel+1>=levels.Count;
		if (gotStar) {
			reward = generator.levelData.reward;
			winMenuStar.Show((int)time, starTime, deaths, reward, gotStar);
			if (isLastLevel) {
				winMenuStar.LastLevel();
			}
		}
		else {
			winMenu.Show((int)time, starTime, deaths, reward, gotStar);
			if (isLastLevel) {
				winMenu.LastLevel();
			}
		}
	}

	public void NextLevel() {
		bool isLastLevel = currentLevel+1>=levels.Count;
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0,SFXLibrary.instance.tapSFX.Count)]);

		// Finishing the last level unlocks the outro and loads it instead of another level.
		if (isLastLevel) {
			MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsOutroAvaliable,true);
			SceneManager.LoadScene("Outro");
		}
		else {
			currentLevel++;

			if (currentLevel>=levels.Count) {
				currentLevel = levels.Count-1;
			}
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.CurrentLevel, currentLevel);
			int lives = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives,Settings.maxLives);
			if (lives>0 || MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false)) {
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}
			else {
				MainMenu();
			}
		}
	}
	public void MainMenu() {
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0,SFXLibrary.instance.tapSFX.Count)]);
		SceneLoader.Load("LevelSelect");
	}

	public void OnWormDeath() {
		int deaths =  MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.NumDeath,0,""+currentLevel);
		deaths++;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.NumDeath,deaths,""+currentLevel);

		if (!MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false)) {
			int lives =  MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives,Settings.maxLives);
			lives--;
			if (lives<0) {
				lives = 0;
			}
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Lives,lives);
		}

		int totalDeaths =  MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.TotalDeath);
		totalDeaths++;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.TotalDeath,totalDeaths);

		Analytics.SendEvent("WormDeath", "LevelNum", this.currentLevel);
		deathSeries++;
		MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.DeathSeries, deathSeries);
		// The per-death ad hook runs only below the booster threshold; at 10 or more the next
		// Start offers the booster instead.
		if (deathSeries< numDeathForBooster) {
			AdsOnDeath.Instance().WormDead();
		}
		// Reloads the scene, or returns to level select, two seconds after death.
		Invoke("RestartOnDeath",2);
	}
}
