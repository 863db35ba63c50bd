/*
 * Holds the feature flag values in GameFeatureConfig and keeps one live copy in GameFeatures. The
 * live copy is created lazily and filled from the "DEFAULT" preset. Presets are JsonFx JSON
 * strings stored in PlayerPrefs under "FeatureFlags_" plus the key. Load replaces the live config
 * and Save writes it out.
 */
using System;
using UnityEngine;

/// <summary>
/// Sigleton for controleling game features
/// Uses the GameFeatureConfig class below
/// Configs name matches the FeatureFlagsUI understanding of how to show lists and hide categories
/// </summary>
[System.Serializable]
public class GameFeatureConfig
{
	/// <summary>
	/// Sets the row height and font size of the feature flag overlay.
	/// </summary>
	public int UI_FeaturesUISize = 34;

	public bool Display_Karts = true;
	public bool Display_KartsVfx = true;
	public bool Display_Enviroment = true;
	public bool Display_TrackRibbon = true;
	public bool Display_TrackCollisions = true;
	public bool Display_Weapons = true;
	public bool Display_TrackEntities = true;
	public bool Display_EnviromentAnimations = true;
    public bool Display_DontAnimateDesaturate = false;

    public bool TrackTest_UnlimitedLaps = true;
	public bool TrackTest_Active = false;
	public bool TrackTest_ProMode = false;
	public bool TrackTest_CreateAI = false;
	public bool TrackTest_CreateOneAI = false;

	public float Control_Sensitivity = 1f;

	public bool Multiplayer_Variance = false;
    public bool Multiplayer_TestsReplay = false;
    /// <summary>
    /// Has no initializer, so it starts null and the overlay draws only its label.
    /// </summary>
    public string Multiplayer_SelfHostedAddress;

	public string Gameplay_WpnBoxOverride = string.Empty;
	public string Gameplay_BoostPadOverride = string.Empty;
    public bool Test_SkipRestartOnResume = false;

}


// singleton
public class GameFeatures
{
	private const string SAVE_KEY = "FeatureFlags_";
	private static GameFeatureConfig _instance;

	public static GameFeatureConfig Instance
	{
		get
		{
			// TryLoad may replace _instance through SetInstance, so the returned object can be the
			// loaded config rather than the one just created.
			if (_instance == null) 
			{
				_instance = new GameFeatureConfig ();
				TryLoad ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Null is ignored and the current config is kept.
	/// </summary>
	public static void SetInstance(GameFeatureConfig config)
	{
		if (config == null)
		{
			return;
		}
		_instance = config;
	}

	private static void TryLoad()
	{
		Load("DEFAULT");
	}

	/// <summary>
	/// Discards unsaved in-memory changes, then reloads "DEFAULT" if it was saved.
	/// </summary>
	public static void Reset()
	{
		// re-create singleton
		_instance = new GameFeatureConfig ();
		TryLoad ();
	}
    
	/// <summary>
	/// Returns true only for a stored, non-empty string that deserializes to a config. Parse errors
	/// are logged, and the live config is left as it was.
	/// </summary>
	public static bool Load(string key = "DEFAULT")
	{
		var json = UnityEngine.PlayerPrefs.GetString(SAVE_KEY + key);
        if (!string.IsNullOrEmpty(json))
        {
			try
			{
	            var config = JsonFx.Json.JsonReader.Deserialize<GameFeatureConfig>(json);
	            if (config != null)
	            {
	                SetInstance(config);
	                return true;
	            }
			}
			catch (Exception ex)
			{
				Debug.LogError("Error deserializing feature config: " + ex.Message + "\n" + ex.StackTrace);
			}
        }
		return false;
	}

	public static void Save(string key = "DEFAULT")
	{
		// Reading Instance here loads "DEFAULT" first if nothing was accessed yet. The compact
		// string is stored; the pretty-printed one is only logged.
		var json = JsonFx.Json.JsonWriter.Serialize(Instance);
        if (!string.IsNullOrEmpty(json))
        {
			Debug.Log("serialized config: " + JsonFx.Json.JsonWriter.Serialize(Instance, new JsonFx.Json.JsonWriterSettings() { PrettyPrint = true }));
            UnityEngine.PlayerPrefs.SetString(SAVE_KEY + key, json);
        }
	}

	public static void Delete(string key = "DEFAULT")
	{
        UnityEngine.PlayerPrefs.DeleteKey(SAVE_KEY + key);
	}
}
