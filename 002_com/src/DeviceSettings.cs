using UnityEngine;

/// <summary>
/// Settings of this device, kept in PlayerPrefs.
/// </summary>
public static class DeviceSettings
{
	/// <summary>
	/// The language key that translations are looked up by; the fallback language until one is set.
	/// </summary>
	public static string Language
	{
		get { return PlayerPrefs.GetString("Language", Lang.FallbackLanguage); }
		set { PlayerPrefs.SetString("Language", value); }
	}

	/// <summary>
	/// Debug switch: AI karts fire the weapons they pick up.
	/// </summary>
	public static bool AiUsesWeapons
	{
		get { return PlayerPrefs.GetInt("AiUsesWeapons", 1) == 1; }
		set { PlayerPrefs.SetInt("AiUsesWeapons", value ? 1 : 0); }
	}

	/// <summary>
	/// Debug switch: AI karts keep pace with the player instead of racing at their own speed.
	/// </summary>
	public static bool CloseAi
	{
		get { return PlayerPrefs.GetInt("CloseAi", 0) == 1; }
		set { PlayerPrefs.SetInt("CloseAi", value ? 1 : 0); }
	}
}
