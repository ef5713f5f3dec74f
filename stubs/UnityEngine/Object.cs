// Stand-in for the Unity engine (UnityEngine): Object — names, destroyed-equals-null, Destroy,
// Instantiate (copy of the hierarchy and its serialized fields), DontDestroyOnLoad, FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		static int nextId;
		[NonSerialized] internal int instanceId = ++nextId;
		[NonSerialized] internal bool destroyed, dying;
		[NonSerialized] string objName = "";

		public string name {
			get => this is Component c && c.go != null ? c.go.objName : objName;
			set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
		}
		public int GetInstanceID() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => instanceId;

		// At the end of the frame, as in Unity.
		public static void Destroy(Object obj) { if (!Dead(obj)) Engine.destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (go == null) return;
			if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { foreach (Object o in Engine.Find(typeof(T))) return (T)o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (Object o in Engine.Find(typeof(T))) l.Add((T)o); return l.ToArray(); }

		// A live copy of a game object (or of a component's object) at the original's world placement.
		public static T Instantiate<T>(T original) where T : Object {
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject or a Component can be copied here, because any other Object, such
			// as a ScriptableObject, reaches .go through a null cast and throws, whereas Unity's
			// Instantiate clones those too.
			GameObject src = original as GameObject ?? (original as Component).go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject root = CloneTree(src, map, pairs);
			root.objName = src.objName + "(Clone)";
			foreach (var (a, b) in pairs) Serial.CopyComponent(a, b, map);
			Transform st = src.transform, rt = root.transform;
			rt.localPosition = st.position; rt.localRotation = st.rotation; rt.localScale = st.lossyScale;
			Engine.MakeLive(root);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs) {
			var g = new GameObject(src.objName, false);
			g.activeSelf_ = src.activeSelf_; g.isStatic = src.isStatic; g.tag = src.tag;
			map[src] = g;
			foreach (Component c in src.components) {
				Component n;
				if (c is Transform) {
					if (c.GetType() != g.transform.GetType()) g.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType(), true));
					n = g.transform;
				} else n = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = n; pairs.Add((c, n));
			}
			foreach (Transform ch in src.transform.children) CloneTree(ch.go, map, pairs).transform.SetParent(g.transform, false);
			return g;
		}
	}

	// Unity's serialization rules, used by Instantiate to copy a component's fields.
	static class Serial {
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		// Engine types (the stand-ins) keep their state natively in Unity: all their fields are copied
		// except [NonSerialized] ones. Game types follow the rules: public or [SerializeField].
		static bool EngineType(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("DragonBones"));

		internal static FieldInfo[] Fields(Type t) {
			if (cache.TryGetValue(t, out var fs)) return fs;
			var l = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(ScriptableObject) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType) {
				bool eng = EngineType(k);
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (eng || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))) l.Add(f);
				}
			}
			return cache[t] = l.ToArray();
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && EngineType(t)) return true;
			return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
		}

		internal static void CopyComponent(Component a, Component b, Dictionary<object, object> map) {
			if (a is Behaviour ba) ((Behaviour)b).enabled_ = ba.enabled_;
			CopyFields(a, b, map, 0);
		}

		internal static void CopyFields(object a, object b, Dictionary<object, object> map, int depth) {
			foreach (FieldInfo f in Fields(a.GetType())) f.SetValue(b, Copy(f.GetValue(a), f.FieldType, map, depth + 1));
		}

		static object Copy(object v, Type declared, Dictionary<object, object> map, int depth) {
			if (v == null) {
				// serialization has no null for lists, arrays and [Serializable] classes
				if (depth > 7 || !Serializable(declared) || typeof(Object).IsAssignableFrom(declared) || declared == typeof(string)) return null;
				if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
				return Activator.CreateInstance(declared, true);
			}
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Delegate d) return Repoint(d, map);
			if (v is Array arr) {
				var n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(Copy(arr.GetValue(i), t.GetElementType(), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Copy(e, t.GetGenericArguments()[0], map, depth));
				return n;
			}
			if (t.IsValueType && (EngineType(t) || Fields(t).Length == 0)) return v;
			if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return v; // engine-held reference
			object c = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
			CopyFields(v, c, map, depth);
			return c;
		}

		// A listener on an object inside the copied hierarchy is pointed at its copy.
		static Delegate Repoint(Delegate d, Dictionary<object, object> map) {
			Delegate r = null;
			foreach (Delegate x in d.GetInvocationList())
				r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out object nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
			return r;
		}
	}

	// Data assets; CreateInstance makes one (not part of any scene).
	public class ScriptableObject : Object {
		/// <summary>
		/// Only the constructor runs here, while Unity's CreateInstance also calls the new asset's
		/// Awake and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}
}
