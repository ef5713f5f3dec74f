// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a text file (one
// key<TAB>type<TAB>value a line, escaped), written on every change. Place: EngineRunner.Reset(path),
// else $WORM_PREFS, else ~/.wormgame/prefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Only int and string values are kept here, whereas Unity's PlayerPrefs also stores floats
	/// through SetFloat and GetFloat.
	/// </summary>
	public static class PlayerPrefs {
		static string path;
		static Dictionary<string, (char type, string value)> data;

		internal static void Open(string file) {
			path = file ?? Environment.GetEnvironmentVariable("WORM_PREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wormgame", "prefs.txt");
			data = new Dictionary<string, (char, string)>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] p = line.Split('\t');
				if (p.Length == 3 && p[1].Length == 1) data[Unescape(p[0])] = (p[1][0], Unescape(p[2]));
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static void Set(string key, char type, string value) { data[key] = (type, value); Save(); }
		static string Get(string key, char type) => data.TryGetValue(key, out var v) && v.type == type ? v.value : null;

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static bool HasKey(string key) => data.ContainsKey(key);
		public static void DeleteKey(string key) { if (data.Remove(key)) Save(); }
		public static void DeleteAll() { data.Clear(); Save(); }
		public static void Save() {
			var b = new StringBuilder();
			foreach (var kv in data) b.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.type).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, b.ToString());
		}
	}
}
