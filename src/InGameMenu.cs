/*
 * Drives the in-level HUD before and at the start of play, showing the level number, lives,
 * deaths, times, coin balance and the start panels. SetData fills the labels from caller-supplied
 * values. When the level's zone differs from the last one saved, it also plays a zone banner that
 * fades out. A tap calls StartPlaying, which slides the top and bottom panels off screen and hands
 * over to the game controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LorriDex.Common;
using DG.Tweening;

public class InGameMenu : IMenu
{
	public GameController gameController;
	public GameObject startTouch;

	public RectTransform topPanel, bottomPanel;
	public RectTransform middlePanel;
	public Text lblLevelNum;
	public Text lblLives;
	public Image imgInfinity;
	public Text lblDeath;
	public Text lblYourTime;
	public Text lblStarTime;
	public Text lblBalance;

	public GameObject zoneIcon;
	public Image imgZoneIcon;
	public Text lblZoneName;
	public List<Sprite> zones;
	public List<string> zonesNames;

	/// <summary>
	/// Time of Start, used to ignore taps in the first 0.2 seconds so a touch carried over from the
	/// previous screen does not start play.
	/// </summary>
	private float startTime;

	public GameObject startGamePanel;

	private void Start()
	{
		startTime = Time.time;
		int coins = MyPlayerPrefs.GetValue<int> (MyPlayerPrefs.Variables.Balance);
		lblBalance.text = "" + coins;
		ShowPanels ();
	}
	public void SetData(int levelNum, int lives, int death, int bestTime, int starTime)
	{
		lblYourTime.text = SecondsToTime.Convert(bestTime);
		lblStarTime.text = SecondsToTime.Convert(starTime);
		lblLevelNum.text = "LEVEL " + levelNum;
		lblLives.text = "" + lives;
		lblDeath.text = "" + death;
		// With infinite lives, the count label is replaced by the infinity image.
		if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives)) {
			imgInfinity.gameObject.SetActive(true);
			lblLives.gameObject.SetActive(false);
		}

		int newZone = gameController.levelZone;
		int lastZone = MyPlayerPrefs.GetValue<int> (MyPlayerPrefs.Variables.LastSelectedZone, -1);
		// The new zone is saved before the banner runs, so the banner plays once per zone change
		// and not on each replay in the same zone.
		if (newZone != lastZone) {
			MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.LastSelectedZone, newZone);
			StartCoroutine(ShowZoneIcon(newZone));
		}
	}

	IEnumerator ShowZoneIcon(int zone)
	{
		zoneIcon.SetActive (true);
		imgZoneIcon.sprite = zones [zone];
		lblZoneName.text = zonesNames [zone];
		CanvasRenderer[] rends = zoneIcon.GetComponentsInChildren<CanvasRenderer> ();
		float a = 1f;
		Color c = Color.white;
		for (int i = 0; i < rends.Length; i++) {
			rends[i].SetColor(c);
		}
		// The banner stays fully opaque for one second, then alpha falls by Time.deltaTime each
		// frame, so the fade lasts about one more second.
		yield return new WaitForSeconds (1);
		while (a > 0) {
			a -= Time.deltaTime;
			if (a < 0)
				a = 0;
			c.a = a;
			for (int i = 0; i < rends.Length; i++) {
				rends[i].SetColor(c);
			}
			yield return null;
		}
		zoneIcon.SetActive (false);
	}

	void Update()
	{
	}

	public void StartPlaying()
	{
		if (Time.time - startTime < .2f)
			return;
		startGamePanel.SetActive (false);
		StartCoroutine (HidePanels ());
		gameController.StartPlaying ();
	}
	void ShowPanels()
	{
		middlePanel.gameObject.SetActive(true);
		startTouch.SetActive (true);
		Vector2 topPos = Vector2.zero;
		Vector2 botPos = Vector2.zero;
		topPanel.anchoredPosition = topPos;
		bottomPanel.anchoredPosition = botPos;
	}

	IEnumerator HidePanels()
	{
		middlePanel.gameObject.SetActive(false);
		startTouch.SetActive (false);
		Vector2 topPos = Vector2.zero;
		Vector2 botPos = Vector2.zero;
		float a = 0;
		// The panels move 300 units per second until they are 300 units out, which takes about one
		// second; the last frame can overshoot, e.g. 290 plus a 0.05 s step gives 305. ShowPanels
		// resets both to zero.
		while (a < 300) {
			a += 300 * Time.deltaTime;
			topPos.y = a;
			botPos.y = -a;
			topPanel.anchoredPosition = topPos;
			bottomPanel.anchoredPosition = botPos;
			yield return null;
		}
	}
}
