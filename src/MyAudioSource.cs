using UnityEngine;

/// <summary>
/// One sound channel of the SFX player, played on an AudioSource of the same GameObject.
/// </summary>
public class MyAudioSource : MonoBehaviour
{
	private AudioSource source;

	private AudioSource Source
	{
		get
		{
			if (source == null)
				source = gameObject.AddComponent<AudioSource>();
			return source;
		}
	}

	public AudioClip clip
	{
		get { return Source.clip; }
		set { Source.clip = value; }
	}

	public float volume
	{
		get { return Source.volume; }
		set { Source.volume = value; }
	}

	public bool loop
	{
		get { return Source.loop; }
		set { Source.loop = value; }
	}

	public bool isPlaying
	{
		get { return Source.isPlaying; }
	}

	public void Play()
	{
		Source.Play();
	}

	public void Stop()
	{
		Source.Stop();
	}
}
