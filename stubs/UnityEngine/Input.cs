// Stand-in for the Unity engine (UnityEngine): Input — presses the host feeds through
// EngineRunner.PressScreen / PressKey, each down for one frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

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
