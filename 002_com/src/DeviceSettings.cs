using System;
using UnityEngine;

/// <summary>
/// Settings of this device, kept in PlayerPrefs.
/// </summary>
public static class DeviceSettings
{
	private static bool GetFlag(string key, bool defaultValue = false)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	private static void SetFlag(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// The language key that translations are looked up by; the fallback language until one is set.
	/// </summary>
	public static string Language
	{
		get { return PlayerPrefs.GetString("Language", Lang.FallbackLanguage); }
		set { PlayerPrefs.SetString("Language", value); }
	}

	/// <summary>
	/// Set while the device plays offline, until its profile is reconciled with the server.
	/// </summary>
	public static bool OfflinePlay { get { return GetFlag("OfflinePlay"); } set { SetFlag("OfflinePlay", value); } }

	/// <summary>
	/// When the device last loaded its profile from the server (UTC).
	/// </summary>
	public static DateTime LastConnected
	{
		set { PlayerPrefs.SetString("LastConnected", DateUtils.DateTimeToUnixMs(value).ToString()); }
	}

	/// <summary>
	/// Keep the device's content rather than download the server's.
	/// </summary>
	public static bool KeepMyCms { get { return GetFlag("KeepMyCms"); } set { SetFlag("KeepMyCms", value); } }

	/// <summary>
	/// Pick the variant of each AB test by hand at login.
	/// </summary>
	public static bool OverrideABTests { get { return GetFlag("OverrideABTests"); } set { SetFlag("OverrideABTests", value); } }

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
	public static bool ShowPerformance { get { return GetFlag("ShowPerformance"); } set { SetFlag("ShowPerformance", value); } }

	/// <summary>
	/// Debug switch: AI karts fire the weapons they pick up.
	/// </summary>
	public static bool AiUsesWeapons { get { return GetFlag("AiUsesWeapons", true); } set { SetFlag("AiUsesWeapons", value); } }

	/// <summary>
	/// Debug switch: AI karts keep pace with the player instead of racing at their own speed.
	/// </summary>
	public static bool CloseAi { get { return GetFlag("CloseAi"); } set { SetFlag("CloseAi", value); } }

	public static bool MusicEnabled { get { return GetFlag("MusicEnabled", true); } set { SetFlag("MusicEnabled", value); } }

	public static bool SoundEffectsEnabled { get { return GetFlag("SoundEffectsEnabled", true); } set { SetFlag("SoundEffectsEnabled", value); } }

	/// <summary>
	/// The debug tools of the menus and the race are shown.
	/// </summary>
	public static bool DebugMode { get { return GetFlag("DebugMode"); } set { SetFlag("DebugMode", value); } }

	/// <summary>
	/// Content that the config hides is shown too.
	/// </summary>
	public static bool ShowHiddenContent { get { return GetFlag("ShowHiddenContent"); } set { SetFlag("ShowHiddenContent", value); } }

	/// <summary>
	/// Translations show their ids instead of their text.
	/// </summary>
	public static bool DebugLangIds { get { return GetFlag("DebugLangIds"); } set { SetFlag("DebugLangIds", value); } }

	public static bool TutorialDisabled { get { return GetFlag("TutorialDisabled"); } set { SetFlag("TutorialDisabled", value); } }

	public static bool ForceTouchEnabled { get { return GetFlag("ForceTouchEnabled"); } set { SetFlag("ForceTouchEnabled", value); } }

	public static bool ShowCheatButtons { get { return GetFlag("ShowCheatButtons"); } set { SetFlag("ShowCheatButtons", value); } }

	public static bool ShowTrackInfo { get { return GetFlag("ShowTrackInfo"); } set { SetFlag("ShowTrackInfo", value); } }

	public static bool FarCam { get { return GetFlag("FarCam"); } set { SetFlag("FarCam", value); } }

	public static bool Hyperspeed { get { return GetFlag("Hyperspeed"); } set { SetFlag("Hyperspeed", value); } }

	/// <summary>
	/// What the stress monitor shows: 0 off, then 1 and 2.
	/// </summary>
	public static int StressMonitorMode { get { return PlayerPrefs.GetInt("StressMonitorMode", 0); } set { PlayerPrefs.SetInt("StressMonitorMode", value); } }

	/// <summary>
	/// The multiplayer region picked on this device; none lets the network choose.
	/// </summary>
	public static CloudRegionCode PrefRegion
	{
		get { return (CloudRegionCode)PlayerPrefs.GetInt("PrefRegion", (int)CloudRegionCode.none); }
		set { PlayerPrefs.SetInt("PrefRegion", (int)value); }
	}
}
