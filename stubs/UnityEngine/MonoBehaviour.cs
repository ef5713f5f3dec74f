// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines and Invoke, and the
// things a coroutine waits on (WaitForSeconds, Coroutine, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction {
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Engine.StopRoutine(routine); }
		// As in Unity, the name form stops only coroutines started by name (StartCoroutine(string)),
		// which these scripts never do: it stops nothing.
		public void StopCoroutine(string methodName) { }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) Engine.StopRoutine(c); }

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == (object)this && i.method == methodName);
	}
}
