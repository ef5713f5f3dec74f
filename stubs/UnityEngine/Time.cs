// Stand-in for the Unity engine (UnityEngine): Time — simulated; each frame is
// EngineRunner.FrameTime of unscaled time, scaled by timeScale.
namespace UnityEngine {
	public static class Time {
		public static float deltaTime => Engine.inFixed ? fixedDeltaTime : Engine.deltaTime;
		public static float time => (float)Engine.time;
		public static float unscaledDeltaTime => Engine.frameCount > 0 ? EngineRunner.FrameTime : 0;
		public static float realtimeSinceStartup => (float)Engine.unscaledTime;
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime => 0.02f;
	}
}
