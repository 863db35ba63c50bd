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

	public static bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("MusicEnabled", 1) != 0; }
		set { PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0); }
	}

	public static bool SoundEffectsEnabled
	{
		get { return PlayerPrefs.GetInt("SoundEffectsEnabled", 1) != 0; }
		set { PlayerPrefs.SetInt("SoundEffectsEnabled", value ? 1 : 0); }
	}
}
