using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Music counterpart of SFXPlayer: a pool of audio sources that grows on demand. Muting sets every
/// source to volume 0, while volumes keeps the requested levels so On() can restore them.
/// </summary>
public class MusicPlayer : MonoSingleton<MusicPlayer>
{
	//===Fields===
	private bool				isOn = true;
	/// <summary>
	/// Parallel to players: volumes[i] is the requested level for players[i].
	/// </summary>
	private List<float>			volumes = new List<float>();
	private List<AudioSource>	players = new List<AudioSource>();

	//===Methods===
	override protected void Init()
	{
		base.Init();
		DontDestroyOnLoad(gameObject);
		// Stored 1 means music off; a missing key reads as 0, so music starts on.
		if(PlayerPrefs.GetInt("musicOffOn",0) == 1)
			Off();
	}

	/// <summary>
	/// samePlayer restarts the source already holding this clip; otherwise a free source (or a new
	/// one) plays it.
	/// </summary>
	public AudioSource Play(AudioClip clip, bool repeat = false, bool samePlayer = false, float volume = 1.0f)
	{
		int i = samePlayer ? players.FindIndex(p => p.clip == clip) : -1;
		if(i < 0)
			i = players.FindIndex(p => !p.isPlaying);
		if(i < 0)
		{
			players.Add(gameObject.AddComponent<AudioSource>());
			volumes.Add(volume);
			i = players.Count-1;
		}
		players[i].Stop();
		players[i].loop = repeat;
		players[i].clip = clip;
		players[i].volume = isOn ? volume : 0;
		volumes[i] = volume;
		players[i].Play();
		return players[i];
	}

	public void StopAll()
	{
		for(int i =0; i< players.Count; ++i)
			players[i].Stop();
	}

	public void Off()
	{
		isOn = false;
		PlayerPrefs.SetInt("musicOffOn", 1);
		for(int i =0; i< players.Count; ++i)
			players[i].volume = 0;
	}

	public void On()
	{
		isOn = true;
		PlayerPrefs.SetInt("musicOffOn", 0);
		for(int i =0; i< players.Count; ++i)
			players[i].volume = volumes[i];
	}

	public bool Switch()
	{
		if(isOn)
		{Off(); return false;}
		else
		{On(); return true;}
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
