// Stand-in for the Unity engine (UnityEngine): Debug (to standard output) and Gizmos (no drawing).
using System;
using System.Linq;

namespace UnityEngine {
	public static class Debug {
		static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		// As the player log shows it: type, message, then the script's stack (engine frames left out).
		public static void LogException(Exception exception) {
			var lines = (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_") && !l.Contains("UnityEngine.Engine."));
			Write("", exception.GetType().Name + ": " + exception.Message + "\n" + string.Join("\n", lines).TrimEnd());
		}
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
