using UnityEngine;

/// <summary>
/// PlayerPrefs kept apart per server environment, so each environment keeps its own login
/// tokens and flags. The selected environment is itself kept in PlayerPrefs.
/// </summary>
public static class EnvironmentPrefs
{
	private const string ENVIRONMENT_KEY = "ENVIRONMENT";

	public static string environment
	{
		get { return PlayerPrefs.GetString(ENVIRONMENT_KEY, string.Empty); }
		set { PlayerPrefs.SetString(ENVIRONMENT_KEY, value); }
	}

	private static string Scoped(string key)
	{
		return environment + "." + key;
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(Scoped(key), defaultValue);
	}

	/// <summary>
	/// A null value deletes the key.
	/// </summary>
	public static void SetString(string key, string value)
	{
		if (value == null)
		{
			PlayerPrefs.DeleteKey(Scoped(key));
		}
		else
		{
			PlayerPrefs.SetString(Scoped(key), value);
		}
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(Scoped(key), defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(Scoped(key), value);
	}
}
