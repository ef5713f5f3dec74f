// The host program: stands in for the engine's player. It registers the scenes, starts one and
// turns typed commands into frames, presses and clicks, printing what a player would see.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {

	public static void Main(string[] args) {
		if (args.Length > 0 && args[0] == "library") {
			Library.Run();
			return;
		}
		EngineRunner.Reset(null);
		Scenes.RegisterAll();
		EngineRunner.Start(args.Length > 0 ? args[0] : null);
		string line;
		while ((line = Console.ReadLine()) != null && Command(line.Trim())) {
		}
	}

	/// <summary>
	/// Runs one typed command; false on quit.
	/// </summary>
	public static bool Command(string line) {
		string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;
		switch (parts[0]) {
		case "quit":
			return false;
		case "wait":
			EngineRunner.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
			break;
		case "tap":
			Tap();
			break;
		case "click":
			if (!Click(parts[1]))
				Console.WriteLine("No active button " + parts[1]);
			break;
		case "type":
			InputField field = Find<InputField>(parts[1]);
			if (field == null)
				Console.WriteLine("No active input field " + parts[1]);
			else
				Handle(() => field.TypeAndEnd(parts.Length > 2 ? parts[2] : ""));
			EngineRunner.Frame();
			break;
		case "key":
			if (Enum.TryParse(parts[1], true, out KeyCode key))
				EngineRunner.PressKey(key);
			EngineRunner.Frame();
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("Commands: wait S, tap, click NAME, type NAME TEXT, key K, show, quit");
			break;
		}
		return true;
	}

	/// <summary>
	/// One press of the screen: the scripts see the mouse button, and a full-screen button under it
	/// is pressed too, as the event system would.
	/// </summary>
	public static void Tap() {
		EngineRunner.PressScreen();
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>()) {
			RectTransform rt = b.transform as RectTransform;
			if (rt != null && rt.sizeDelta.x >= Screen.width && rt.sizeDelta.y >= Screen.height)
				Press(b.gameObject);
		}
		EngineRunner.Frame();
	}

	/// <summary>
	/// Presses the active Button or SuperButton of that name in the loaded scenes.
	/// </summary>
	public static bool Click(string name) {
		MonoBehaviour target = (MonoBehaviour)Find<Button>(name) ?? Find<SuperButton>(name);
		if (target == null)
			return false;
		Press(target.gameObject);
		EngineRunner.Frame();
		return true;
	}

	static void Press(GameObject go) {
		PointerEventData data = new PointerEventData(null);
		foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
			Handle(() => h.OnPointerDown(data));
		foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
			Handle(() => h.OnPointerClick(data));
	}

	/// <summary>
	/// Runs an event handler; an exception it throws is logged and play goes on, as in the engine.
	/// </summary>
	static void Handle(Action handler) {
		try {
			handler();
		}
		catch (Exception e) {
			Debug.LogException(e);
		}
	}

	public static T Find<T>(string name) where T : Component {
		foreach (T c in UnityEngine.Object.FindObjectsOfType<T>()) {
			Behaviour b = c as Behaviour;
			if (c.name == name && (b == null || b.enabled))
				return c;
		}
		return null;
	}

	/// <summary>
	/// Prints the active scene, every active text and every active button.
	/// </summary>
	public static void Show() {
		Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.enabled && !string.IsNullOrEmpty(t.text))
				Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
		foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
			if (i.enabled && i.sprite != null && !string.IsNullOrEmpty(i.sprite.name))
				Console.WriteLine("  " + i.name + ": <" + i.sprite.name + ">");
		string buttons = "";
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
			buttons += " [" + b.name + "]";
		foreach (SuperButton b in UnityEngine.Object.FindObjectsOfType<SuperButton>())
			buttons += " [" + b.name + "]";
		Console.WriteLine("  Buttons:" + buttons);
	}
}
