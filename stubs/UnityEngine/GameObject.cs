// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour — components,
// activation and messages. The life cycle itself is driven by Engine (EngineRunner.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true, live, dontDestroy;
		public bool isStatic;
		/// <summary>
		/// Any string can be set as the tag here, whereas Unity throws when the tag is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (Type t in components) AddComponent(t);
			Engine.MakeLive(this);
		}
		internal GameObject(string name, bool makeLive) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			if (makeLive) Engine.MakeLive(this);
		}

		internal Component Attach(Component c) { c.go = this; components.Add(c); return c; }
		internal void ReplaceTransform(Transform t) {
			Transform old = transform;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			components[components.IndexOf(old)] = t; t.go = this; transform = t;
			if (old.parent != null) { int i = old.parent.children.IndexOf(old); old.parent.children[i] = t; t.parent_ = old.parent; }
			foreach (Transform ch in old.children) { ch.parent_ = t; t.children.Add(ch); }
			old.children.Clear(); old.destroyed = true;
		}

		public bool activeSelf => activeSelf_;
		public bool activeInHierarchy => activeSelf_ && (transform.parent == null || transform.parent.go.activeInHierarchy);
		public void SetActive(bool value) {
			if (activeSelf_ == value) return;
			activeSelf_ = value;
			Engine.SyncTree(this);
		}

		public Component AddComponent(Type type) {
			if (type == typeof(RectTransform) && !(transform is RectTransform)) { ReplaceTransform(new RectTransform()); return transform; }
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (live) { Engine.Track(c); Engine.Sync(c); }
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() { foreach (Component c in components) if (!c.destroyed && c is T t) return t; return default; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (!c.destroyed && c is T t) l.Add(t); return l.ToArray(); }

		public T GetComponentInChildren<T>() { var l = new List<T>(); Collect(l, false, true); return l.Count > 0 ? l[0] : default; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }
		void Collect<T>(List<T> l, bool inactive, bool first) {
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && c is T t) { l.Add(t); if (first) return; }
			foreach (Transform ch in transform.children.ToArray()) { if (first && l.Count > 0) return; ch.go.Collect(l, inactive, first); }
		}
		public T GetComponentInParent<T>(bool includeInactive) {
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.go.activeInHierarchy) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, methodName, value);
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken, started, deferred;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
	}

	public class Behaviour : Component {
		[NonSerialized] internal bool enabled_ = true, onEnabled;
		public bool enabled {
			get => enabled_;
			set { if (enabled_ == value) return; enabled_ = value; Engine.Sync(this); }
		}
		public bool isActiveAndEnabled => onEnabled;
	}
}
