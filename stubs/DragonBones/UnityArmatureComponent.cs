// Stand-in for the DragonBones runtime (UnityArmatureComponent, Animation, EventObject): no bones or drawing,
// only named animations of given lengths, a clock that runs with the frames, and the start / loopComplete events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones {
	public delegate void ListenerDelegate<T>(string type, T eventObject);

	public class EventObject {
		public const string START = "start";
		public const string LOOP_COMPLETE = "loopComplete";

		public AnimationState animationState;
	}

	[Serializable]
	public class AnimationData {
		public string name;
		public float length;
	}

	public class AnimationState {
		public string name;
		public float currentTime;
		internal float length;
		internal int playTimes;
		internal int loops;
		internal bool started;
		internal bool playing = true;
	}

	public class Animation {
		UnityArmatureComponent owner;
		AnimationState last;

		internal Animation(UnityArmatureComponent owner) {
			this.owner = owner;
		}

		public List<string> animationNames {
			get { return owner.animations.ConvertAll(a => a.name); }
		}

		public AnimationState lastAnimationState { get { return last; } }

		public string lastAnimationName { get { return last != null ? last.name : ""; } }

		// playTimes -1 or 0 loops for ever; n stops at the end of the n-th loop.
		public AnimationState Play(string animationName, int playTimes = -1) {
			AnimationData data = owner.animations.Find(a => a.name == animationName);
			if (data == null)
				return null;
			last = new AnimationState { name = data.name, length = data.length, playTimes = playTimes };
			return last;
		}

		public AnimationState GotoAndStopByProgress(string animationName, float progress) {
			AnimationState state = Play(animationName, -1);
			if (state != null) {
				state.currentTime = state.length * progress;
				state.started = true;
				state.playing = false;
			}
			return state;
		}

		internal void Advance(float dt) {
			AnimationState state = last;
			if (state == null || !state.playing)
				return;
			if (!state.started) {
				state.started = true;
				owner.Dispatch(EventObject.START, state);
				if (last != state)
					return;
			}
			state.currentTime += dt;
			// A zero-length animation completes one loop per frame.
			while (state.length <= 0 || state.currentTime >= state.length) {
				state.loops++;
				bool done = state.playTimes > 0 && state.loops >= state.playTimes;
				if (done) {
					state.currentTime = state.length;
					state.playing = false;
				} else {
					state.currentTime = state.length > 0 ? state.currentTime - state.length : 0;
				}
				owner.Dispatch(EventObject.LOOP_COMPLETE, state);
				if (done || last != state || state.length <= 0)
					return;
			}
		}
	}

	public class UnityArmatureComponent : MonoBehaviour {
		// Set by the host (SetAnimations); a serialized field, so Instantiate copies it.
		public List<AnimationData> animations = new List<AnimationData>();

		Animation anim;
		Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();

		// Host hook: the armature's animations in order, with their lengths in seconds.
		public void SetAnimations(params (string name, float length)[] anims) {
			animations = new List<AnimationData>();
			foreach (var a in anims)
				animations.Add(new AnimationData { name = a.name, length = a.length });
			anim = null;
		}

		// Created on first use; like an exported armature's default action, it starts looping its first animation.
		public Animation animation {
			get {
				if (anim == null) {
					anim = new Animation(this);
					if (animations.Count > 0)
						anim.Play(animations[0].name, -1);
				}
				return anim;
			}
		}

		public void AddEventListener(string type, ListenerDelegate<EventObject> listener) {
			if (!listeners.TryGetValue(type, out var list))
				listeners[type] = list = new List<ListenerDelegate<EventObject>>();
			list.Add(listener);
		}

		public void RemoveEventListener(string type, ListenerDelegate<EventObject> listener) {
			if (listeners.TryGetValue(type, out var list))
				list.Remove(listener);
		}

		internal void Dispatch(string type, AnimationState state) {
			if (!listeners.TryGetValue(type, out var list))
				return;
			EventObject e = new EventObject { animationState = state };
			foreach (var l in list.ToArray())
				l(type, e);
		}

		void Update() {
			animation.Advance(Time.deltaTime);
		}
	}
}
