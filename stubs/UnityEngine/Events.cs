// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent, UnityEvent<T0> and UnityAction.
// Listeners are one delegate field; Instantiate copies it and re-points listeners whose target is an
// object of the copied hierarchy to the copy (so listeners the host wires act as persistent ones).
using System;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent {
		UnityAction m_Calls;
		public void AddListener(UnityAction call) => m_Calls += call;
		public void Invoke() => m_Calls?.Invoke();
	}

	[Serializable]
	public class UnityEvent<T0> {
		UnityAction<T0> m_Calls;
		public void AddListener(UnityAction<T0> call) => m_Calls += call;
		public void Invoke(T0 arg0) => m_Calls?.Invoke(arg0);
	}
}
