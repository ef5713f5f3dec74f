// Stand-in for the Unity engine (UnityEngine): Animator with AnimationClip and AnimationEvent. No
// animation is drawn; the clip the host gave it runs on the clock and fires its events on the object.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AnimationEvent {
		public string functionName;
		public float time;
	}

	public sealed class AnimationClip : Object {
		public float length;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public class Animator : Behaviour {
		List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] AnimationClip current;
		[NonSerialized] float time;
		[NonSerialized] int nextEvent;

		// Host hook: gives the animator a clip (a state of that name); the first is the default state.
		public void AddClip(AnimationClip clip) => clips.Add(clip);

		// As in Unity, enabling the animator starts its default state from the beginning.
		void OnEnable() => Begin(clips.Count > 0 ? clips[0] : null);

		public void Play(string stateName) {
			AnimationClip c = clips.Find(x => x.name == stateName);
			if (c == null) Debug.LogWarning("Animator.GotoState: State could not be found"); else Begin(c);
		}

		void Begin(AnimationClip c) { current = c; time = 0; nextEvent = 0; }

		// The clip plays once and holds its end; each event fires once its time is reached.
		void Update() {
			if (current == null) return;
			AnimationClip c = current;
			time += Time.deltaTime;
			while (current == c && nextEvent < c.events.Count && c.events[nextEvent].time <= time && isActiveAndEnabled)
				gameObject.SendMessage(c.events[nextEvent++].functionName, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
