// The short example of the library parts: `dotnet run --project host -- library`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LorriDex.Common;
using SimpleJSON;
using UnityEngine;
using ValriZo;

public static class Library {

	public static void Run() {
		// The example's vector strings use '.' decimals, which float.Parse reads by the current culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		JSONClass tree = Tree();
		Console.WriteLine("JSON ToString: " + tree);
		Console.WriteLine("JSON ToJSON:\n" + tree.ToJSON(0));
		Console.WriteLine("JSON Serialize: " + Bytes(tree) + " bytes");
		JSONNode missing = tree["missing"];
		Console.WriteLine("Missing key reads as null: " + (missing == null) + ", keys still " + tree.Count);
		tree.Remove("shop");
		Console.WriteLine("Remove \"shop\": keys now " + tree.Count);

		Console.WriteLine("GetArrayString: " + DebugUtils.GetArrayString("lives ", new[] { 30, 29, 28 }));
		Console.WriteLine("GetArrayString: " + DebugUtils.GetArrayString("skins: ", new List<string> { "green", "red" }, ", "));
		Console.WriteLine("StringToVector3 \"(1.5, 2, -3)\": " + DebugUtils.StringToVector3("(1.5, 2, -3)"));
		Console.WriteLine("StringToVector3 \"(4, 5, 6);\" (old format): " + DebugUtils.StringToVector3("(4, 5, 6);"));
		Console.WriteLine("StringToVector2 \"7,8\": " + DebugUtils.StringToVector2("7,8"));
		Color inside = Color.clear;
		DebugUtils.WithGizmoColor(Color.red, () => inside = Gizmos.color);
		Console.WriteLine("WithGizmoColor: " + inside + " inside, " + Gizmos.color + " after");

		EngineRunner.Reset(Path.GetTempFileName());
		Console.WriteLine("Updater every 0.25 s for 2 s: " + Updates(0.25f, 2) + " calls");
		Console.WriteLine("Updater every frame for 1 s: " + Updates(0, 1) + " calls");

		AdsController.Instance();
		Console.WriteLine("Ads SDK started: " + GoogleMobileAds.MobileAdsClient.Initialized);
	}

	/// <summary>
	/// A save-like tree of arrays and objects; "settings" is made lazily by setting a key under it.
	/// </summary>
	public static JSONClass Tree() {
		JSONClass root = new JSONClass();
		JSONArray levels = new JSONArray();
		levels.Add(new JSONClass());
		levels[5] = new JSONArray();
		root["levels"] = levels;
		root.Add("shop", new JSONClass());
		root["settings"]["sound"] = new JSONClass();
		root["levels"][0]["stars"] = new JSONArray();
		return root;
	}

	public static long Bytes(JSONNode node) {
		MemoryStream stream = new MemoryStream();
		node.Serialize(new BinaryWriter(stream));
		return stream.Length;
	}

	/// <summary>
	/// Frames for that long with a new Updater of that period; the number of its calls.
	/// </summary>
	public static int Updates(float period, float seconds) {
		int calls = 0;
		Updater.CreateUpdater(() => calls++, "Updater", period);
		EngineRunner.Run(seconds);
		return calls;
	}
}
