// Stand-in for the Unity engine (UnityEngine): the player loop. EngineRunner is the host's side
// (scenes, frames, input); Engine drives the life cycle, coroutines, invokes, destroys and loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class EngineRunner {
		public const float FrameTime = 0.02f;

		public static void RegisterScene(int buildIndex, string name, Action build) => Engine.scenes[buildIndex] = (name, build);
		// Fresh engine state: everything gone (no messages), no scenes, time 0, PlayerPrefs at prefsPath.
		public static void Reset(string prefsPath) => Engine.Reset(prefsPath);
		// Loads build index 0, or the named scene, at once.
		public static void Start(string sceneNameOrNull) {
			int i = sceneNameOrNull == null ? 0 : Engine.SceneIndex(sceneNameOrNull);
			if (!Engine.scenes.ContainsKey(i)) throw new ArgumentException("No scene registered: " + (sceneNameOrNull ?? "0"));
			Engine.LoadNow(i);
		}
		public static void Frame() => Engine.Frame();
		public static void Run(float seconds) { for (int n = (int)Math.Round(seconds / 0.02); n > 0; n--) Engine.Frame(); }
		public static void PressScreen() => Input.pendingMouse = true;
		public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
		// Makes a host-built object a prefab asset: not live, no life cycle, never found or unloaded.
		// Call it in the scene's build action, before the deferred Awake runs.
		public static void Prefab(GameObject go) => Engine.Unlive(go);
		public static string ActiveSceneName => SceneManager.GetActiveScene().name;
		public static RuntimePlatform Platform { get => Application.platform_; set => Application.platform_ = value; }
	}

	static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> comps = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly List<(AsyncOperation op, int index)> loads = new List<(AsyncOperation, int)>();
		static readonly List<Component> deferred = new List<Component>();
		internal static double time, unscaledTime, fixedAcc;
		internal static float deltaTime;
		internal static int frameCount, activeScene = -1, pendingLoad = -1;
		internal static bool building, inFixed;

		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; }

		internal static void Reset(string prefsPath) {
			foreach (GameObject g in objects) { g.destroyed = true; g.live = false; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); loads.Clear(); deferred.Clear(); scenes.Clear();
			time = unscaledTime = fixedAcc = 0; deltaTime = 0; frameCount = 0; activeScene = pendingLoad = -1; building = inFixed = false;
			Time.timeScale = 1;
			Input.Reset(); Random.InitState(new System.Random().Next()); SceneManager.Clear();
			// The platform is LinuxPlayer after every reset unless it is set, unlike Unity, which
			// reports the platform it runs on.
			Application.platform_ = RuntimePlatform.LinuxPlayer;
			PlayerPrefs.Open(prefsPath);
		}

		// ---- objects and the life cycle ----

		static void Tree(GameObject g, List<GameObject> l) { l.Add(g); foreach (Transform t in g.transform.children) Tree(t.go, l); }
		static List<GameObject> Tree(GameObject g) { var l = new List<GameObject>(); Tree(g, l); return l; }

		internal static void MakeLive(GameObject root) {
			foreach (GameObject g in Tree(root)) {
				g.live = true; objects.Add(g);
				foreach (Component c in g.components) Track(c);
			}
			SyncTree(root);
		}
		internal static void Track(Component c) { if (!(c is Transform)) comps.Add(c); }

		internal static void Unlive(GameObject root) {
			foreach (GameObject g in Tree(root)) {
				g.live = false; objects.Remove(g);
				foreach (Component c in g.components) { comps.Remove(c); deferred.Remove(c); c.deferred = false; if (c is MonoBehaviour m) { m.StopAllCoroutines(); m.CancelInvoke(); } }
			}
		}

		internal static void SyncTree(GameObject root) {
			foreach (GameObject g in Tree(root)) foreach (Component c in g.components.ToArray()) Sync(c);
		}

		// Brings one component's Awake / OnEnable / OnDisable up to date with its object's state.
		internal static void Sync(Component c) {
			GameObject go = c.go;
			if (c.destroyed || c.dying || go == null || !go.live || c is Transform) return;
			bool act = go.activeInHierarchy;
			if (act && !c.awoken) {
				// While a scene's build action runs, Awake is put off and run afterwards in
				// instanceId order; Unity calls Awake as soon as an active object gets the
				// component.
				if (building) { if (!c.deferred) { c.deferred = true; deferred.Add(c); } return; }
				c.awoken = true;
				Message(c, "Awake");
				if (c.destroyed || !go.live) return;
				act = go.activeInHierarchy;
			}
			if (!act && c is MonoBehaviour m && m.routines.Count > 0) m.StopAllCoroutines();
			if (c.awoken && c is Behaviour b) {
				bool want = act && b.enabled_;
				if (want != b.onEnabled) { b.onEnabled = want; Message(b, want ? "OnEnable" : "OnDisable"); }
			}
		}

		static void RunDeferred() {
			var l = deferred.OrderBy(c => c.instanceId).ToList();
			deferred.Clear();
			foreach (Component c in l) { c.deferred = false; Sync(c); }
		}

		internal static void DestroyNow(Object obj) {
			if (obj is Transform t) { Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
			if (obj is Component c) {
				if (c.go == null || c.dying) return;
				c.dying = true;
				Dispose(c);
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			if (!(obj is GameObject g)) { obj.destroyed = true; return; }
			if (g.dying) return;
			List<GameObject> tree = Tree(g);
			foreach (GameObject x in tree) x.dying = true;
			foreach (GameObject x in tree) foreach (Component k in x.components.ToArray()) if (!k.dying) { k.dying = true; Disable(k); }
			foreach (GameObject x in tree) foreach (Component k in x.components.ToArray()) if (k.awoken && !k.destroyed) Message(k, "OnDestroy");
			g.transform.parent_?.children.Remove(g.transform);
			g.transform.parent_ = null;
			foreach (GameObject x in tree) {
				foreach (Component k in x.components) { k.destroyed = true; invokes.RemoveAll(i => i.owner == (object)k); }
				x.destroyed = true; x.live = false;
			}
		}
		static void Disable(Component c) {
			if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Message(b, "OnDisable"); }
			if (c is MonoBehaviour m) m.StopAllCoroutines();
		}
		static void Dispose(Component c) {
			Disable(c);
			if (c.awoken) Message(c, "OnDestroy");
			invokes.RemoveAll(i => i.owner == (object)c);
		}

		internal static IEnumerable<Object> Find(Type type) {
			foreach (GameObject g in objects) {
				if (g.destroyed || !g.live || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- messages by name ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Lookup(Type t, string name) {
			if (methods.TryGetValue((t, name), out var r)) return r;
			r = Array.Empty<MethodInfo>();
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType) {
				var found = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters).ToArray();
				if (found.Length > 0) { r = found; break; }
			}
			return methods[(t, name)] = r;
		}
		internal static bool Has(Component c, string name) => Lookup(c.GetType(), name).Length > 0;

		// Calls a message with no argument; a returned IEnumerator runs as a coroutine.
		static void Message(Component c, string name) {
			foreach (MethodInfo m in Lookup(c.GetType(), name)) if (m.GetParameters().Length == 0) { AsRoutine(c, Invoke(c, m, null)); return; }
		}

		// SendMessage: the one-argument form when it takes the value, else the plain one.
		internal static void Send(Component c, string name, object arg) {
			MethodInfo plain = null, one = null;
			foreach (MethodInfo m in Lookup(c.GetType(), name)) {
				var ps = m.GetParameters();
				if (ps.Length == 0) plain = m;
				else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) one = m;
			}
			if (one != null) AsRoutine(c, Invoke(c, one, new[] { arg }));
			else if (plain != null) AsRoutine(c, Invoke(c, plain, null));
		}

		static object Invoke(Component c, MethodInfo m, object[] args) {
			try {
				return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception ex) {
				Debug.LogException(ex, c);
				return null;
			}
		}
		// A message handler written as a coroutine (IEnumerator Start, ...) runs as one.
		static void AsRoutine(Component c, object r) { if (r is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed) StartRoutine(mb, e); }

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e) {
			if (e == null) throw new NullReferenceException("routine is null");
			if (owner.go == null || !owner.go.live || !owner.go.activeInHierarchy || owner.destroyed) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner };
			co.stack.Add(e);
			owner.routines.Add(co); routines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopRoutine(Coroutine co) {
			co.done = true; co.owner.routines.Remove(co);
		}

		static void Step(Coroutine co) {
			while (!co.done) {
				IEnumerator top = co.stack[co.stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); } catch (Exception ex) { Debug.LogException(ex, co.owner); StopRoutine(co); return; }
				if (co.done) return;
				if (!more) {
					co.stack.RemoveAt(co.stack.Count - 1);
					if (co.stack.Count == 0) { StopRoutine(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner) { co.stack.Add(inner); continue; }
				co.wait = y; co.frame = frameCount;
				if (y is WaitForSeconds w) co.until = time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co) {
			switch (co.wait) {
				case WaitForSeconds _: return frameCount > co.frame && time >= co.until - 1e-6;
				case Coroutine other: return other.done;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				case AsyncOperation ao: return ao.isDone;
				// Any other yielded value, null included, resumes one frame later, after Update;
				// Unity resumes instructions such as WaitForEndOfFrame and WaitForFixedUpdate at
				// other points of the frame.
				default: return frameCount > co.frame;
			}
		}

		static void RunRoutines() {
			foreach (Coroutine co in routines.ToArray()) if (!co.done && Ready(co)) Step(co);
			routines.RemoveAll(c => c.done);
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (!invokes.Contains(i) || time < i.due - 1e-6) continue;
				invokes.Remove(i);
				MonoBehaviour m = i.owner;
				if (m.destroyed) continue;
				MethodInfo mi = Lookup(m.GetType(), i.method).FirstOrDefault(x => x.GetParameters().Length == 0);
				if (mi == null) Debug.LogError("Trying to Invoke method: " + m.GetType().Name + "." + i.method + " couldn't be called.");
				else Invoke(m, mi, null);
			}
		}

		// ---- the frame ----

		static bool Running(Component c) => !c.destroyed && c.go.live && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled_);

		static void Each(string name) {
			foreach (Component c in comps.ToArray()) if (c.started && Running(c) && Has(c, name)) Message(c, name);
		}

		internal static void Frame() {
			frameCount++;
			// Each frame lasts exactly 0.02 seconds times timeScale, unlike Unity, whose deltaTime
			// is measured from real time.
			double dt = 0.02 * Time.timeScale; // FrameTime, kept exact in double
			deltaTime = (float)dt;
			unscaledTime += 0.02;
			time += dt;
			Input.NewFrame();
			if (loads.Count > 0) {
				var (op, index) = loads[0];
				// An async load gains 0.3 a frame, reaches its 0.9 cap on the third frame and, if
				// allowSceneActivation is set, activates on the next; Unity's progress follows the
				// actual loading.
				if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
				else if (op.allowSceneActivation) { loads.RemoveAt(0); LoadNow(index); op.progress = 1; op.isDone = true; }
			}
			for (int i = 0; i < comps.Count; i++) {
				Component c = comps[i];
				if (c.awoken && !c.started && Running(c)) { c.started = true; Message(c, "Start"); }
			}
			fixedAcc += dt;
			float step = Time.fixedDeltaTime;
			while (fixedAcc >= step - 1e-6) {
				fixedAcc -= step;
				inFixed = true;
				try { Each("FixedUpdate"); Physics2D.Simulate(step); } finally { inFixed = false; }
			}
			Each("Update");
			RunRoutines();
			RunInvokes();
			Each("LateUpdate");
			foreach (Object o in destroyQueue.ToArray()) { destroyQueue.Remove(o); if (o) DestroyNow(o); }
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
			if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; LoadNow(i); }
		}

		// ---- scenes ----

		internal static int SceneIndex(string name) { foreach (var kv in scenes) if (kv.Value.name == name) return kv.Key; return -1; }

		internal static bool CanLoad(int index, string what) {
			if (scenes.ContainsKey(index)) return true;
			Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}
		internal static AsyncOperation LoadAsync(int index) {
			var op = new AsyncOperation();
			loads.Add((op, index));
			return op;
		}

		internal static void LoadNow(int index) {
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.live && g.transform.parent == null && !g.dontDestroy) DestroyNow(g);
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
			destroyQueue.RemoveAll(o => !o);
			activeScene = index;
			building = true;
			try { scenes[index].build?.Invoke(); } catch (Exception e) { Debug.LogException(e); } finally { building = false; }
			RunDeferred();
			try { SceneManager.Loaded(SceneManager.GetActiveScene()); } catch (Exception e) { Debug.LogException(e); }
			foreach (Component c in comps.ToArray()) if (c is MonoBehaviour && !c.destroyed && c.go.activeInHierarchy && Has(c, "OnLevelWasLoaded")) Send(c, "OnLevelWasLoaded", index);
		}
	}
}
