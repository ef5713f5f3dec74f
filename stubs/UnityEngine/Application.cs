// Stand-in for the Unity engine (UnityEngine): Application, Screen, SystemInfo — a desktop
// player with a fixed screen; the host may set the platform (EngineRunner.Platform).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		internal static RuntimePlatform platform_ = RuntimePlatform.LinuxPlayer;
		public static RuntimePlatform platform => platform_;
		public static string identifier => "com.example.wormgame";
		public static AsyncOperation LoadLevelAsync(int index) => SceneManagement.SceneManager.LoadSceneAsync(index);
	}

	public static class Screen {
		public static int width => 1280;
		public static int height => 720;
	}

	public static class SystemInfo {
		static string id;
		// A stable id of this machine: the hex SHA-1 of /etc/machine-id (or of the host name).
		public static string deviceUniqueIdentifier {
			get {
				if (id != null) return id;
				string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				return id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
			}
		}
	}
}
