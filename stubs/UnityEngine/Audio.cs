// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. No sound is made; a source
// counts its play time (unscaled, as audio ignores timeScale) and stops when the clip's length is played.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		public float length { get; private set; }

		AudioClip() { }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float m_Time;

		public bool isPlaying => playing;
		public float time => m_Time;

		public void Play() {
			if (clip == null) return;
			m_Time = 0;
			playing = true;
		}
		public void Stop() { playing = false; m_Time = 0; }

		void Update() {
			if (!playing) return;
			if (clip == null) { Stop(); return; }
			m_Time += Time.unscaledDeltaTime;
			if (m_Time < clip.length) return;
			if (loop && clip.length > 0) m_Time %= clip.length; else Stop();
		}

		void OnDisable() => Stop();
	}
}
