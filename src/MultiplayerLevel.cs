/*
 * Runs a one-opponent race. Start spends a life, names the first bot after the stored opponent,
 * freezes everyone, and runs Intro, which steps each worm to the start line before showing the
 * countdown. StartGame then releases the obstacles, bots and player. During the race, OnWormDeath
 * respawns worms behind where they fell, and WormFinished counts finishers in order: the player
 * wins only by finishing first. The finish panel opens after a delay, and X2 can add a second
 * reward after an ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MultiplayerLevel : MonoBehaviour {

	public Worm player;
	public List<WormBot> bots;
	private Obstacle[] obstacles;
	public CountDown countDown;
	public AudioClip music;
	public Progress progress;
	public Text lblPlace;
	public Text lblDeath;
	public Text lblDeathEnemy;
	private int numDeath;
	private int numDeathEnemy;
	public GameObject loadingPanel;
	/// <summary>
	/// The number of worms that have finished so far, which gives the player's place.
	/// </summary>
	private int cnt;
	public GameObject menu;
	public Text lblCongrats;
	public Text lblNextTimeLucky;
	public Text lblPrize;
	public Text lblPrize2;
	public Button btnX2;
	public GameObject btnPause;
	/// <summary>
	/// Set once the player finishes, and read by ShowMenu and CloseMenu.
	/// </summary>
	private bool finished;
	static System.Action<List<PseudoUser>> em;

	void Start ()
	{
		if (!MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false))
		{
			// A missing key yields maxLives. A stored 1 becomes 0 and the level plays. A stored 0
			// becomes -1, which returns to level select without saving.
			int lives = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives, Settings.maxLives);
			lives--;
			if (lives < 0)
			{
				lives = 0;
				SceneLoader.Load("LevelSelect", false);
				return;
			}
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Lives, lives);
		}
		// if music is not playing now, then a level was started from editor and music should be started from here
		if(!MusicPlayer.Instance().IsPlaying(music))
		{
			MusicPlayer.Instance().StopAll();
			MusicPlayer.Instance().Play(music, true, true, 1f);
		}
		countDown.gameObject.SetActive(false);
		obstacles = FindObjectsOfType<Obstacle>();
		string lastOpponent = PlayerPrefs.GetString("Opponent", "Master");
		bots[0].GetComponentInChildren<UnityEngine.UI.Text>().text = lastOpponent;
		// Only the first bot gets the opponent's name and a random skill.
		bots[0].stupidity = Random.Range(0f, 0.5f);
		bots[0].speed = Random.Range(0.7f, 1f);
		player.GetComponentInChildren<UnityEngine.UI.Text>().text = PseudoMultiPlayer.Instance() ? PseudoMultiPlayer.Instance().myName : "Player";
		for (int i = 0; i < bots.Count; i++)
		{
			bots[i].active = false;
		}
		player.disableControl = true;
		StartCoroutine(Intro());
	}

	IEnumerator Intro()
	{
		float storedVal = Settings.coolDown;
		// Lowers the cooldown so that a Tap can land each frame while walking to the start. The
		// stored value is restored afterwards.
		Settings.coolDown = 0.1f;
		for (int i = 0; i < bots.Count; i++)
		{
			// Taps until the worm reaches the start line, then clears the leftover taps and snaps
			// it exactly onto 1+stepSize.
			while (bots[i].transform.position.x < 1 + Settings.stepSize)
			{
				bots[i].worm.Tap();
				yield return null;
			}
			bots[i].worm.DropTaps();
			Vector3 pos = bots[i].transform.position;
			pos.x = 1 + Settings.stepSize;
			bots[i].transform.position = pos;
		}
		// Control is lifted only while the player is walked forward, then locked again until
		// StartGame.
		player.disableControl = false;
		while (player.transform.position.x < 1 + Settings.stepSize)
		{
			player.Tap();
			yield return null;
		}
		player.disableControl = true;
		Settings.coolDown = storedVal;
		player.DropTaps();
		Vector3 pos2 = player.transform.position;
		pos2.x = 1 + Settings.stepSize;
		player.transform.position = pos2;
		progress.Init();
		countDown.gameObject.SetActive(true);
	}

	public void StartGame()
	{
		for (int i = 0; i < obstacles.Length; i++)
		{
			obstacles[i].Activate();
		}
		for (int i = 0; i < bots.Count; i++)
		{
			bots[i].active = true;
		}
		player.disableControl = false;
	}

	void Update()
	{
		// The place shown compares the player with bots[0] only.
		if (player.transform.position.x < bots[0].transform.position.x)
		{
			lblPlace.text = "2";
		}
		else 
		{
			lblPlace.text = "1";
		}
	}

	public void OnWormDeath(Worm worm)
	{
		Vector3 pos = worm.transform.position;
		// Respawns 5 units back, but not behind the start line. With stepSize 1, a death at x 4
		// gives 2, or 3 if the worm is bent. A death at x 10 gives 5.
		pos.x -= 5;
		if (pos.x < 1 + Settings.stepSize)
		{
			pos.x = 1 + Settings.stepSize;
			if (worm.isBent)
			{
				pos.x += Settings.stepSize;
			}
		}
		worm.transform.position = pos;
		worm.gameObject.SetActive(true);
		worm.Blink(2f);
		if (worm == player)
		{
			numDeath++;
			lblDeath.text = "" + numDeath;
		}
		else
		{
			numDeathEnemy++;
			lblDeathEnemy.text = "" + numDeathEnemy;
		}
	}

	public void Restart()
	{
		loadingPanel.SetActive(true);
		// Picks a fresh opponent, stores it the same way MultiplayerMenu does, and reloads this
		// scene.
		PseudoMultiPlayer.GetRandomUsers(1, delegate(List<PseudoUser> list)
		{
			PlayerPrefs.SetString("Opponent", list[0].name);
			PlayerPrefs.SetInt("OpponentScore", list[0].score);
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		});
	}

	public void WormFinished(Worm worm)
	{
		WormBot bot = worm.GetComponent<WormBot>();
		// This counts every finisher. A bot's finish only stops its AI, while the player's finish
		// uses the count to decide win or loss.
		cnt++;
		if (bot != null)
		{
			bot.enabled = false;
		}
		else
		{
			finished = true;
			btnPause.SetActive(false);
			// A count of 1 means the player finished before any bot, so the reward is added to
			// Balance here.
			if (cnt == 1)
			{
				lblCongrats.text = "You win!";
				lblPrize.text = "+" + Settings.multiplayerReward;
				lblPrize2.text = "+" + Settings.multiplayerReward;
				lblPrize.gameObject.SetActive(true);
				btnX2.gameObject.SetActive(true);
				lblCongrats.gameObject.SetActive(true);
				lblNextTimeLucky.gameObject.SetActive(false);
				// give player the prize
				int val = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance, 0);
				val += Settings.multiplayerReward;
				MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance, val);
			}
			else
			{
				lblCongrats.text = "You lose!";
				lblPrize.gameObject.SetActive(false);
				btnX2.gameObject.SetActive(false);
				lblCongrats.gameObject.SetActive(true);
				lblNextTimeLucky.gameObject.SetActive(true);
			}
			Invoke("ShowMenu", 3f);
		}
		StartCoroutine(WormDown(worm));
	}

	IEnumerator WormDown(Worm worm)
	{
		// Keeps tapping until the worm is no longer bent, then takes it out of play.
		while (worm.IsBended())
		{
			worm.Tap();
			yield return null;
		}
		worm.DropTaps();
		worm.disableControl = true;
		worm.ai = false;
	}

	public void Exit()
	{
		SceneManager.LoadScene("MultiplayerMenu");
	}

	public void ShowMenu()
	{
		// Before the finish, the same panel serves as the pause menu.
		if (!finished)
		{
			lblPrize.gameObject.SetActive(false);
			lblCongrats.text = "Pause";
		}
		menu.SetActive(true);
	}

	public void CloseMenu()
	{
		menu.SetActive(false);
		if(finished)
		{
			Exit();
		}
	}

	public void X2()
	{
		AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate(bool b)
		{
			if (!b)
				return;
			lblPrize.gameObject.SetActive(false);
			lblPrize2.gameObject.SetActive(true);
			lblPrize2.text = "+" + 2 * Settings.multiplayerReward;
			btnX2.gameObject.SetActive(false);
			int val = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance, 0);
			// The base reward was already credited in WormFinished, so adding it once more here
			// doubles the total, matching the 2x label.
			val += Settings.multiplayerReward;
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance, val);
		});
	}
}
