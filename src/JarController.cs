/*
 * Runs a reward jar on the map. A free jar becomes available on a 60-minute timer saved in player
 * prefs, and paid jars from the rewards list can be bought with coins. ShowTakePrizePanel picks
 * and pays for a reward and shows the closed jar; OpenJar then plays the open animation, grants
 * lives and coins, and restarts the timer for the free jar. While the free jar is unavailable,
 * Update refreshes the countdown label each frame, and an unskippable video ad can make it
 * available at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using DragonBones;
using DG.Tweening;

public class JarController : MonoBehaviour
{
	/// <summary>
	/// One entry of rewards: negative lives or coins mean a random amount chosen in OpenJar,
	/// standAnim and openAnim index the jar's animation names, and price is in coins.
	/// </summary>
	[Serializable]
	public struct JarReward
	{
		public int lives;
		public int coins;
		public int standAnim;
		public int openAnim;
		public int price;
	}
	/// <summary>
	/// Minutes between free jars.
	/// </summary>
	private int nextJarTime = 60;
	public Animator jarIcon;
	public GameObject btnOpenJar;
	private DateTime newJarTimer;
	public Text lblTimer;
	bool jarAvaliable = false;
	public GameObject takePrizePanel;
	public UnityArmatureComponent jar;
	public Animator prize;

	public Text lblLivesPrize, lblCoinsPrize;
	public Image imgInfinity;

	public Text lblBalance;
	public List<JarReward> rewards;
	public int reward;
	private JarReward currReward; 

	public GameObject openJarNowPanel;

	/// <summary>
	/// Makes the ad callback act at most once per OpenJarNow.
	/// </summary>
	bool waitingForAd;
	public GameObject noAdsPanel;

	void Start()
	{
		jar.AddEventListener("loopComplete", OnAnimationComplete);
		// Availability defaults to true, and the first map visit forces it, so a new player starts
		// with a free jar.
		jarAvaliable = MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsJarAvaliable, true);
		bool firstEnter = !MyPlayerPrefs.GetValue<bool> (MyPlayerPrefs.Variables.IsMapShowed, false);
		if (firstEnter) {
			jarAvaliable = true;
		}
		if (!jarAvaliable) {
			string timeStr = string.Empty;
			if (MyPlayerPrefs.HasKey(MyPlayerPrefs.Variables.NewJarTime)) {
				timeStr = MyPlayerPrefs.GetValue<string>(MyPlayerPrefs.Variables.NewJarTime, timeStr);
			} else {
				timeStr = DateTime.Now.AddMinutes(nextJarTime).ToString();
				MyPlayerPrefs.SetValue<string>(MyPlayerPrefs.Variables.NewJarTime, timeStr);
			}
			// If the saved string does not parse, a fresh 60-minute wait is started without saving
			// it.
			if (!DateTime.TryParse(timeStr, out newJarTimer)) {
				newJarTimer = DateTime.Now.AddMinutes(nextJarTime); 
			}
			CheckNewJar ();
		}else {
			JarReady();
		}
	}

	public void OpenJarNow()
	{
		waitingForAd = true;
		AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, b => {
			if (!waitingForAd)
				return;
			waitingForAd = false;
			// A failed ad grants nothing; success marks the jar ready so ShowTakePrizePanel(0)
			// passes its availability check.
			if (!b)
				return;
			JarReady();
			ShowTakePrizePanel(0);
		});
	}

	IEnumerator TrackAdsReadyController()
	{
		noAdsPanel.SetActive(true);
		// Polls each frame until an ad is ready, then swaps to the offer panel; closing the no-ads
		// panel elsewhere also ends the loop.
		while (noAdsPanel.activeSelf) {
			yield return null;
			if (AdsController.Instance().IsAdReady(AdsProvider.AdType.unskipablevideo)) {
				openJarNowPanel.SetActive(true);
				noAdsPanel.SetActive(false);
			}
		}
	}

	public void ShowTakePrizePanel(int reward)
	{
		Debug.Log("show " + reward + " " + jarAvaliable);
		// Index 0 is the free jar; when it is not yet available, an ad offer is shown instead of a
		// reward.
		if (reward == 0 && !jarAvaliable)
		{
			if (AdsController.Instance().IsAdReady(AdsProvider.AdType.unskipablevideo))
				openJarNowPanel.SetActive(true);
			else {
				StartCoroutine(TrackAdsReadyController());
			}
			return;
		}

		// Out-of-range indices fall back to entry 0.
		if (reward < 0 || reward >= rewards.Count)
			reward = 0;
		currReward = rewards [reward];

		int coins = MyPlayerPrefs.GetValue<int> (MyPlayerPrefs.Variables.Balance);
		// Example: a balance of 150 and a price of 100 leaves 50; a balance of 50 plays the
		// refusal sound and changes nothing.
		if (coins < currReward.price) {
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
			return;
		}
		if (currReward.price > 0) {
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.buySFX);
		} else {
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[UnityEngine.Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);
		}
		coins -= currReward.price;
		MyPlayerPrefs.SetValue<int> (MyPlayerPrefs.Variables.Balance, coins);

		this.reward = reward;
		btnOpenJar.SetActive (true);
		takePrizePanel.SetActive (true);
		jar.animation.Play (jar.animation.animationNames [currReward.standAnim], -1);
	}

	void OnAnimationComplete (string str, EventObject obj)
	{
		// Hides the prize panel when a loop of the open animation completes, not the standing one.
		if (obj.animationState.name.Equals (jar.animation.animationNames [currReward.openAnim])) {
			takePrizePanel.SetActive (false);
		}
	}


	public void CheckNewJar () {
		TimeSpan remainTime = newJarTimer.Subtract (DateTime.Now);
		// Only the Minutes and Seconds parts are shown, so hours are dropped; negatives show as 00
		// and single digits are zero-padded, e.g. 4 minutes 7 seconds gives "04:07".
		string seconds = "" + remainTime.Seconds;
		if (remainTime.Seconds < 0)
			seconds = "00";
		else if (remainTime.Seconds < 10)
			seconds = "0" + remainTime.Seconds;
		
		string minutes = "" + remainTime.Minutes;
		if (remainTime.Minutes < 0)
			minutes = "00";
		else if (remainTime.Minutes < 10)
			minutes = "0" + remainTime.Minutes;
		lblTimer.text = minutes + ":" + seconds;
		// Reaching zero marks the jar ready, which also stops Update from calling this.
		if (remainTime.TotalSeconds <= 0) {
			JarReady();
		}
	}
	void Update()
	{
		if (!jarAvaliable) {
			CheckNewJar ();
		}
	}

	void JarReady()
	{
		Debug.Log ("New Jar");
		jarAvaliable = true;
		lblTimer.text = "FREE";
		MyPlayerPrefs.SetValue<bool> (MyPlayerPrefs.Variables.IsJarAvaliable, true);
		jarIcon.enabled = true;
	}
	public void OpenJar()
	{
		bool infinity = MyPlayerPrefs.GetValue<bool> (MyPlayerPrefs.Variables.IsInfinityLives);
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.openJar);
		btnOpenJar.SetActive (false);
		jar.animation.Play (jar.animation.animationNames [currReward.openAnim], -1);
		prize.Play("Appear");
		jarIcon.enabled = false;
		// Paid jars also clear availability without resetting the timer, so Update's next check
		// makes the jar ready again at once if the stored deadline has passed.
		jarAvaliable = false;
		if (reward == 0) {
			newJarTimer = DateTime.Now.AddMinutes(nextJarTime);
			MyPlayerPrefs.SetValue<string> (MyPlayerPrefs.Variables.NewJarTime, newJarTimer.ToString ());
			MyPlayerPrefs.SetValue<bool> (MyPlayerPrefs.Variables.IsJarAvaliable, false);
		}
		int lives = currReward.lives;
		// Random.Range with ints excludes its upper bound, so random lives are 1 to 5, and random
		// coins are 15 to 30 with infinite lives or 5 to 10 without.
		if (lives < 0)
			lives = UnityEngine.Random.Range (1, 6);
		int coins = currReward.coins;
		if (coins < 0)
			coins = infinity ? UnityEngine.Random.Range (15, 31) : UnityEngine.Random.Range (5, 11);
		
		lblCoinsPrize.text = "x" + coins;
		lblLivesPrize.text = "x" + lives;
		imgInfinity.gameObject.SetActive (false);
		// && binds before ||, so the lives label shows for the 10000 value or for any nonzero
		// count when lives are finite.
		if (lives >= 10000 || lives != 0 && !infinity) {
			lblLivesPrize.gameObject.SetActive (true);
		} else {
			lblLivesPrize.gameObject.SetActive (false);
		}
		if (coins != 0) {
			lblCoinsPrize.gameObject.SetActive (true);
		} else {
			lblCoinsPrize.gameObject.SetActive (false);
		}
		int _lives = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives, Settings.maxLives);
		// Finite lives are added only when the player does not already have infinite lives; the
		// 10000 value itself is never added to the stored count, it turns infinite lives on as the
		// map does for bought ones, and the count they store is kept.
		if (lives < 10000) {
			if (!infinity)
				_lives += lives;
		} else {
			imgInfinity.gameObject.SetActive (true);
			lblLivesPrize.text = string.Empty;
			FindObjectOfType<LevelSelect> ().InfinityLives ();
			_lives = MyPlayerPrefs.GetValue<int> (MyPlayerPrefs.Variables.Lives, _lives);
		}
		MyPlayerPrefs.SetValue<int> (MyPlayerPrefs.Variables.Lives, _lives);
		int _coins = MyPlayerPrefs.GetValue<int> (MyPlayerPrefs.Variables.Balance);
		_coins += coins;
		MyPlayerPrefs.SetValue<int> (MyPlayerPrefs.Variables.Balance, _coins);
		lblBalance.text = "" + _coins;
		

	}


}
