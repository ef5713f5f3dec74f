/*
 * The multiplayer lobby. Start plays the loading animation and music, then fits the background to
 * the screen. Play, guarded by the starting flag, runs a coroutine that requests one random user,
 * waits for OnRandomUsersFound to supply it, stores its name and score in PlayerPrefs, and loads
 * MultiplayerLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerMenu : MonoBehaviour {

	public Camera cam;
	public MeshRenderer background;
	public AudioClip music;
	public Animator loadingWorm;
	private PseudoUser opponent;
	private bool starting;

	void Start () {
		loadingWorm.Play("LoadingWorm");
		if(!MusicPlayer.Instance().IsPlaying(music))
		{
			MusicPlayer.Instance().StopAll();
			MusicPlayer.Instance().Play(music, true, true, 1f);
		}
		Resize();
	}

	void OnRandomUsersFound(List<PseudoUser> users)
	{
		// With no user found the wait is over, and Play can be pressed again.
		if (users.Count < 1)
		{
			StopAllCoroutines();
			starting = false;
			return;
		}
		opponent = users[0];
	}
		
	void Update () {
	}

	[EditorButton]
	public void Resize()
	{
		float ratio = (float)Screen.width / Screen.height;
		float screenHeight = cam.orthographicSize * 2;
		float screenWidth = ratio * screenHeight;
		// Scales the background to the view width. For example, an orthographic size of 5 at 16:9
		// gives a view of about 17.78 by 10, so a background 10 wide is scaled by about 1.78,
		// times 1.001.
		float scale = 1.001f * screenWidth / background.bounds.size.x;
		background.transform.parent.localScale *= scale;
		Debug.Log("Screen " + Screen.width + " " + Screen.height + " " + ratio);
		Debug.Log("Viewport " + (screenHeight) + " " + (screenWidth));
		Debug.Log("Back  " + background.bounds.size.x + " " + background.bounds.size.y + " " + scale);
		float bgHeight = background.bounds.size.y;
		// Shifts the parent by half the difference between the view height and the background
		// height.
		background.transform.parent.position = new Vector3(0, (screenHeight - bgHeight) / 2, 0);
	}

	public void Exit()
	{
		SceneManager.LoadScene("LevelSelect");
	}

	public void Play()
	{
		if (starting)
			return;
		// The flag blocks repeated presses until a match loads or the search returns empty.
		starting = true;
		StartCoroutine(PlayCoroutine());
	}

	IEnumerator PlayCoroutine()
	{
		opponent = null;
		PseudoMultiPlayer.GetRandomUsers(1, OnRandomUsersFound);
		loadingWorm.Play("LoadingWorm");
		// Waits until a user is returned; an empty result stops this coroutine.
		while (opponent == null)
			yield return null;
		PlayerPrefs.SetString("Opponent", opponent.name);
		PlayerPrefs.SetInt("OpponentScore", opponent.score);
		SceneLoader.Load("MultiplayerLevel", true);
	}
}
