// Stand-in for the Unity engine (UnityEngine): Input — presses the host feeds through
// EngineRunner.PressScreen / PressKey, each down for one frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { I = 105 }

	public static class Input {
		internal static bool pendingMouse, mouseDown;
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

		internal static void NewFrame() {
			mouseDown = pendingMouse; pendingMouse = false;
			keys = pendingKeys; pendingKeys = new HashSet<KeyCode>();
		}
		internal static void Reset() { pendingMouse = mouseDown = false; pendingKeys.Clear(); keys.Clear(); }

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
	}
}
