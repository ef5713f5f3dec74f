/*
 * Plays sound effects through a growing pool of child audio sources that persist across scenes,
 * reusing idle sources and adding a new one when all are busy. volumes keeps each source's
 * requested volume, so muting can zero the sources and unmuting can restore them. The mute choice
 * is saved in PlayerPrefs under sfxOffOn, where 1 means off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXPlayer : MonoSingleton<SFXPlayer>
{
	//===Fields===
	private int                 currPlayer;
	private bool				isOn = true;
	private List<float>         volumes = new List<float>();
	/// <summary>
	/// Static, so the flag outlives a single instance; both Start and Play call Init while it is
	/// still false.
	/// </summary>
	private static bool         inited = false;
	private List<MyAudioSource> players = new List<MyAudioSource>();

	//===Methods===
	void Start()
	{
		if(!inited)
			Init();
	}

	override protected void Init()
	{
		base.Init();
		DontDestroyOnLoad(gameObject);
		
		players.Clear();
		volumes.Clear();
		AddPlayer(1.0f);
		currPlayer = 0;
		
		Debug.Log("Init SFX Player " + PlayerPrefs.GetInt("sfxOffOn",0));
		if(PlayerPrefs.GetInt("sfxOffOn",0) == 1)
			Off();
		inited = true;
	}

	void AddPlayer(float volume)
	{
		GameObject playerGO = new GameObject("Player"+players.Count);
		playerGO.transform.SetParent(transform);
		MyAudioSource source = playerGO.AddComponent<MyAudioSource>();
		
		players.Add(source);
		volumes.Add(volume);
		if(isOn)
			source.volume = volume;
		else
			source.volume = 0;
	}

	public MyAudioSource Play(AudioClip clip, bool repeat = false, bool samePlayer = false, float volume = 1.0f)
	{
		if(!inited)
			Init ();
		
		// With samePlayer set, a source that already holds this clip is restarted instead of
		// taking another source.
		if(samePlayer)
		{
			for(int i =0; i< players.Count; ++i) {
				if(players[i].clip == clip)
				{
					players[i].Stop(); players[i].Play();
					if(isOn)
						players[i].volume = volume;
					else
						players[i].volume = 0;
					volumes[i] = volume;
					return players[i];
				}
			}
		}
		
		int startIndex = currPlayer;
		// Walks forward from the last used source, wrapping around, to the first idle one. If the
		// walk comes back to where it started, every source is busy and a new one is added.
		// Example: with two busy sources and currPlayer 0, the walk steps to 1 and then back to 0,
		// so a third source is added at index 2.
		while(startIndex < players.Count && startIndex >= 0 && players[startIndex].isPlaying)
		{
			startIndex++;
			startIndex %= players.Count;
			if(startIndex == currPlayer)
			{
				AddPlayer(volume);
				startIndex = players.Count-1;
				break;
			}
		}
		currPlayer = startIndex;
		players[currPlayer].loop = repeat;
		players[currPlayer].clip = clip;
		players[currPlayer].Play();
		if(isOn)
			players[currPlayer].volume = volume;
		else
			players[currPlayer].volume = 0;
		volumes[currPlayer] = volume;
		
		return players[currPlayer];
	}

	public void Stop(AudioClip clip)
	{
		for(int i =0; i< players.Count; ++i) {
			if(players[i].clip == clip)
			{
				players[i].Stop();
			}
		}
	}
	
	public void Off()
	{
		isOn = false;
		PlayerPrefs.SetInt("sfxOffOn", 1);
		for(int i =0; i< players.Count; ++i) {
			players[i].volume = 0;
		}
	}
	
	public void On()
	{
		isOn = true;
		PlayerPrefs.SetInt("sfxOffOn", 0);
		for(int i =0; i< players.Count; ++i) {
			players[i].volume = volumes[i];
		}
	}
	
	public bool Switch()
	{
		// Flips isOn first, then On or Off sets it again and saves the choice; the return value is
		// the new state.
		isOn = !isOn;
		if(isOn)
		{On(); return true;}
		else
		{Off();return false;}
	}
	
	public bool IsPlaying(AudioClip clip)
	{
		if(clip == null)
			return false;
		for(int i =0; i< players.Count; ++i) {
			if(players[i].clip == clip && players[i].isPlaying)
				return true;
		}
		return false;
	}
}
