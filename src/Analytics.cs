using UnityEngine;

/// <summary>
/// Game events with key/value pairs, e.g. SendEvent("LevelPassed", "LevelNum", 3). The log is the
/// only sink.
/// </summary>
public static class Analytics
{
	public static void SendEvent(string eventName, params object[] keyValues)
	{
		string s = "Analytics: " + eventName;
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
			s += " " + keyValues[i] + "=" + keyValues[i + 1];
		Debug.Log(s);
	}
}
