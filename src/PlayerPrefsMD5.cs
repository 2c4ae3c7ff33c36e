/*
 * Stores ints and strings in PlayerPrefs, each with an MD5 check value under the key plus "_md5",
 * and returns a stored value only while its check still matches. The check is computed from the
 * key, the value and the device's unique identifier, so a value that changes without a matching
 * check reads as unset.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs values with an MD5 check value stored beside each; a value whose check fails reads
/// as unset.
/// </summary>
public static class PlayerPrefsMD5
{
	const string CHECK_SUFIX = "_md5";

	static string Check(string key, string value)
	{
		using (MD5 md5 = MD5.Create())
		{
			// The key is part of the hashed text, so a value copied under another key fails its
			// check.
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key + ":" + value + ":" + SystemInfo.deviceUniqueIdentifier));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}

	public static int GetInt(string key)
	{
		// An unset key, a missing check and a wrong check all give 0, the same value as an unset
		// int.
		if (!PlayerPrefs.HasKey(key) || PlayerPrefs.GetString(key + CHECK_SUFIX) != Check(key, PlayerPrefs.GetInt(key).ToString()))
			return 0;
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(key + CHECK_SUFIX, Check(key, value.ToString()));
	}

	public static string GetString(string key)
	{
		// As with GetInt, any failed check gives an empty string.
		if (!PlayerPrefs.HasKey(key) || PlayerPrefs.GetString(key + CHECK_SUFIX) != Check(key, PlayerPrefs.GetString(key)))
			return string.Empty;
		return PlayerPrefs.GetString(key);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + CHECK_SUFIX, Check(key, value));
	}

	public static void DeleteKey(string key)
	{
		// The check is deleted along with its value, so a later Set writes both afresh.
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(key + CHECK_SUFIX);
	}
}
