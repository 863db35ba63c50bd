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
	/// The graphics quality level last set; -1 until one is.
	/// </summary>
	public static int GraphicsLevel
	{
		get { return PlayerPrefs.GetInt("GraphicsLevel", -1); }
		set { PlayerPrefs.SetInt("GraphicsLevel", value); }
	}

	/// <summary>
	/// Whether the performance monitor shows its figures.
	/// </summary>
	public static bool ShowPerformance
	{
		get { return PlayerPrefs.GetInt("ShowPerformance", 0) == 1; }
		set { PlayerPrefs.SetInt("ShowPerformance", value ? 1 : 0); }
	}
}
