// Test helper: starts the game as a fresh launch at a scene built by the host, and drives it.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {

	/// <summary>
	/// A new launch: the statics of the game and its stand-ins as at start, a new engine with an
	/// empty prefs file (or the given one, as a relaunch), the host's scenes, then the scene (null:
	/// build index 0).
	/// </summary>
	public static void Start(string scene, string prefs = null) {
		foreach (Type t in typeof(MyPlayerPrefs).Assembly.GetTypes()) {
			if (t.IsGenericTypeDefinition || t.GetCustomAttribute<CompilerGeneratedAttribute>() != null || t.Namespace == "UnityEngine")
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer != null) {
				// ConstructorInfo.Invoke no longer reruns a static constructor on .NET 10; a direct call does.
				var cctor = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, t, true);
				var il = cctor.GetILGenerator();
				il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
				il.Emit(System.Reflection.Emit.OpCodes.Ret);
				cctor.Invoke(null, null);
			}
		}
		EngineRunner.Reset(prefs ?? Path.GetTempFileName());
		Scenes.RegisterAll();
		EngineRunner.Start(scene);
	}

	public static void Wait(float seconds) => EngineRunner.Run(seconds);

	public static void Frame() => EngineRunner.Frame();

	public static void Tap() => Program.Tap();

	public static void Click(string name) => Assert.True(Program.Click(name), "no active button " + name);

	public static string Scene => EngineRunner.ActiveSceneName;

	/// <summary>
	/// The active component of that object's name.
	/// </summary>
	public static T Get<T>(string name) where T : Component {
		T c = Program.Find<T>(name);
		Assert.True(c != null, "no active " + typeof(T).Name + " " + name);
		return c;
	}

	public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

	public static bool Active(string name) => Program.Find<Transform>(name) != null;

	/// <summary>
	/// What the action writes to standard output (Debug's log among it).
	/// </summary>
	public static string Log(Action action) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		}
		finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}
}
