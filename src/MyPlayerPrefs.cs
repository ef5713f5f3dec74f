/*
 * Stores typed values as strings in PlayerPrefs, each under "Stored" plus a key, alongside a
 * checksum under "Hash" plus the same key. The key is the enum name, followed by subName when one
 * is given. GetValue recomputes the checksum. When the entry is missing, the checksum does not
 * match, or the value will not parse, it writes the default back and returns it. The checksum
 * mixes in SystemInfo.deviceUniqueIdentifier, so stored values generally do not verify on a
 * different device. Types other than string, int, float and bool are stored through ToString, but
 * GetValue returns only the default for them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyPlayerPrefs {
	/// <summary>
	/// A scratch buffer shared by every CalculateHash call.
	/// </summary>
	static List<byte> digits = new List<byte> ();

	public enum Variables
	{
		Balance,
		IsTutorialPassed,
		CurrentLevel,
		PrevLevel,
		Lives,
		BestTime,
		NumDeath,
		IsLevelOpened,
		IsLevelPassed,
		IsLevelWStar,
		IsMapShowed,
		LastTimeStamp,
		LastSelectedZone,
		IsSkinOpened,
		SelectedSkin,
		IsJarAvaliable,
		NewJarTime,
		IsIAPBuyed,
		TotalDeath,
		NumPurchases,
		IsInfinityLives,
		SkinNumAdsWatched,
		ReturnMoney,
		DeathSeries,
		PIAPExpiretime,
		IsOutroAvaliable
	}

	public static bool HasKey(Variables name, string subName = "")
	{
		string key = System.Enum.GetName(typeof(Variables), name);
		if (!string.IsNullOrEmpty(subName))
			key += subName;
		// Both the value and its checksum must exist.
		if (!PlayerPrefs.HasKey("Stored" + key))
			return false;
		if (!PlayerPrefs.HasKey("Hash" + key))
			return false;
		return true;
	}

	public static void DeleteKey(Variables name, string subName = "")
	{
		string key = System.Enum.GetName(typeof(Variables), name);
		if (!string.IsNullOrEmpty(subName))
			key += subName;
		PlayerPrefs.DeleteKey("Stored" + key);
		PlayerPrefs.DeleteKey("Hash" + key);
	}

	public static T GetValue<T>(Variables name, T defaultValue = default(T), string subName = "")
	{
		string val = string.Empty;
		string storedHash = string.Empty;
		string key = System.Enum.GetName(typeof(Variables), name);
		if (!string.IsNullOrEmpty(subName))
			key += subName;
		if (!PlayerPrefs.HasKey("Stored" + key))
		{
			SetValue(name, defaultValue, subName);
			return defaultValue;
		}
		val = PlayerPrefs.GetString("Stored" + key);
		storedHash = PlayerPrefs.GetString("Hash" + key);
		string hash = CalculateHash(val);
		if (!hash.Equals(storedHash))
		{
			SetValue(name, defaultValue, subName);
			return defaultValue;
		}
		// Each type is chosen by exact match, so T must be exactly string, int, float or bool.
		if (typeof(T).Equals(typeof(string)))
		{
			return (T)((object)val);
		}
		if (typeof(T).Equals(typeof(int)))
		{
			int res = (int)((object)defaultValue);
			if (!int.TryParse(val, out res))
			{
				SetValue(name, defaultValue, subName);
				return defaultValue;
			}
			return (T)((object)res);
		}
		if (typeof(T).Equals(typeof(float)))
		{
			float res = (float)((object)defaultValue);
			if (!float.TryParse(val, out res))
			{
				SetValue(name, defaultValue, subName);
				return defaultValue;
			}
			return (T)((object)res);
		}
		if (typeof(T).Equals(typeof(bool)))
		{
			int res = 0;
			if ((bool)((object)defaultValue))
				res = 1;
			if (!int.TryParse(val, out res))
			{
				SetValue(name, defaultValue, subName);
				return defaultValue;
			}
			// Bools are stored as "1" or "0", and any positive number reads as true.
			if (res > 0)
				return (T)((object)true);
			else
				return (T)((object)false);
		}
		return defaultValue;
	}

	public static void SetValue<T>(Variables name, T val, string subName = "")
	{
		string key = System.Enum.GetName(typeof(Variables), name);
		if (!string.IsNullOrEmpty(subName))
			key += subName;
		if (typeof(T).Equals(typeof(bool)))
		{
			// Bools are written as "1" or "0", not as ToString output.
			string hash = CalculateHash((bool)((object)val)? "1":"0");
			PlayerPrefs.SetString("Stored" + key, (bool)((object)val)? "1":"0");
			PlayerPrefs.SetString("Hash" + key, hash);
		}
		else
		{
			string hash = CalculateHash(val.ToString());
			PlayerPrefs.SetString("Stored" + key, val.ToString());
			PlayerPrefs.SetString("Hash" + key, hash);
		}
		PlayerPrefs.Save();
	}

	private static string CalculateHash(string val)
	{
		digits.Clear();
		for (int i = 0; i < val.Length; i++)
		{
			digits.Add((byte)val[i]);
		}
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		int n = digits.Count;
		string resultStr = string.Empty;
		// The byte sum wraps at 256. For example, "99" gives 2+57+57=116.
		byte acc = (byte)(n);
		for (int i = 0; i < digits.Count; i++)
		{
			acc += digits[i];
		}
		byte nn;
		// Walks the value from its last character backward, adding one device-id character per
		// step, and XORs each value character with the running sum. Each result is appended as
		// decimal digits.
		for (int i = digits.Count - 1; i >= 0; i--)
		{		
			acc += Convert.ToByte(deviceId[n - 1 - i]);
			nn = Convert.ToByte(Convert.ToChar(digits[i] ^ acc));	
			resultStr += nn;
		}
		return resultStr;
	}
}
