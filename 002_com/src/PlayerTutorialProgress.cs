/*
 * Answers the menu and race screens' questions about tutorial state: whether to show the race
 * tutorial, lock tabs, force a kart purchase or upgrade, and which one-off message to display.
 * Progress lives in PlayerPrefs under keys prefixed by Profile.Clide rather than in the transfer
 * object. It is loaded in PopulateFromTO and written by Save, which PopulateToTO,
 * FinishedTutorialRace and GetRaceScreenMessage call. A debug skip flag short-circuits most checks
 * to their unlocked answer; it is set when the device disables the tutorial or by DebugSkip, and
 * it is never saved.
 */
using UnityEngine;
using com.torvinex.orca.model;
using JsonFx.Json;
using System.Collections.Generic;
using com.torvinex.orca.config;

public class PlayerTutorialProgress : PlayerComponent
{
	private const string TUT_STEP_KEY = "tut_step";
	private const string TUT_NAME_KEY = "tut_rename";
	private const string TUT_SHOP_KEY = "tut_shop";
	private const string TUT_KART_KEY = "tut_kart";

	private int _tutorialRacesComplete = 0;
	/// <summary>
	/// With MapMeta enabled the count comes from the map position, e.g. current node 3 gives 2
	/// races complete. In that case the setter only updates the backing field, which the getter
	/// then ignores.
	/// </summary>
	private int tutorialRacesComplete{
		get{
			if( FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.MapMeta ))
			{
				return Profile.MapProgress.GetCurrentNodeId() - 1;
			}
			return _tutorialRacesComplete;
		}
		set{
			_tutorialRacesComplete = value;
		}
	}

	private bool hasShownPostTutorialRename = false;
	private bool hasShownShopText = false;
	private bool hasShownKartText = false;
	private bool debugSkipped = false;

	public override void PopulateFromTO (UserProfileTO dataTo)
	{
		base.PopulateFromTO (dataTo);
		PopulateFromPlayerPrefs ();

		if (DeviceSettings.TutorialDisabled)
		{
			debugSkipped = true;
		}
	}

	public override void PopulateToTO (UserProfileTO dataTo)
	{
		base.PopulateToTO (dataTo);
		Save ();
	}

	void PopulateFromPlayerPrefs()
	{
		// Missing keys default to 0, so a new profile starts at race 0 with every message unshown.
		tutorialRacesComplete = PlayerPrefs.GetInt (Profile.Clide + TUT_STEP_KEY, 0);
		hasShownPostTutorialRename = PlayerPrefs.GetInt (Profile.Clide + TUT_NAME_KEY, 0) == 1;
		hasShownShopText = PlayerPrefs.GetInt (Profile.Clide + TUT_SHOP_KEY, 0) == 1;
		hasShownKartText = PlayerPrefs.GetInt (Profile.Clide + TUT_KART_KEY, 0) == 1;
	}

	void Save()
	{
		PlayerPrefs.SetInt (Profile.Clide + TUT_STEP_KEY, tutorialRacesComplete);
		PlayerPrefs.SetInt (Profile.Clide + TUT_NAME_KEY, hasShownPostTutorialRename ? 1 : 0);
		PlayerPrefs.SetInt (Profile.Clide + TUT_SHOP_KEY, hasShownShopText ? 1 : 0);
		PlayerPrefs.SetInt (Profile.Clide + TUT_KART_KEY, hasShownKartText ? 1 : 0);
	}

	public bool ShouldShowRaceTutorial()
	{
		if (debugSkipped) {
			return false;
		}
			
		if (tutorialRacesComplete >= TutorialUtils.GetTutorialRacesLength()) 
		{
			return false;
		}

		return IsInTutorialPhaseOfMetaGame ();
	}

	public bool ShouldPauseDuringRaceTutorial()
	{
		if (debugSkipped) {
			return false;
		}

		return FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.HeavyTutorial );
	}

	public void FinishedTutorialRace()
	{
		tutorialRacesComplete++;
		Save ();
	}

	public bool ShouldLockLightTabs()
	{
		if (debugSkipped) {
			return false;
		}
			
		return IsInTutorialPhaseOfMetaGame ();
	}

	/// <summary>
	/// Tabs are locked only under HeavyTutorial, and only until some kart exceeds level 1 or the
	/// upgradeable kart level exceeds 1.
	/// </summary>
	public bool ShouldLockHeavyTabs()
	{
		if (debugSkipped) {
			return false;
		}
			
		if( FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.HeavyTutorial ))
		{
			if( GetHighestTotorialKartLevel() > 1 ) {
				return false;
			}
			int upgradeableKartLevel = Session.Instance.Profile.KartLevels.GetUpgradeableKartLevel();
			if( upgradeableKartLevel > 1 ) {
				return false;
			}
			return true;
		}
		return false;
	}

	public int GetTutorialRaceIndex()
	{
		return tutorialRacesComplete;
	}

	public bool ShouldShowPostRaceRename()
	{
		return (tutorialRacesComplete >= 1 && !hasShownPostTutorialRename && !FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.TutorialV2 )); 
	}

	public void SetShownPostRaceRename()
	{
		// Not saved here; the flag reaches PlayerPrefs on the next Save call.
		hasShownPostTutorialRename = true;
	}

	public bool IsOnRailsForPurchasingKart()
	{
		if (debugSkipped) {
			return false;
		}
		KartLoadoutData data = Profile.KartLevels.GetAvailableKarts();
		if (data.GetNumAvailableKarts () <= 1) {
			return true;
		}
		return false;
	}

	public bool IsOnRailsForUpgradingKart()
	{
		return GetHighestTotorialKartLevel () <= Config.Shared.Settings.Tutorial.numForceUpgrades;
	}

	/// <summary>
	/// Takes the highest level over all karts but returns as soon as it passes numForceUpgrades,
	/// e.g. with threshold 2 and levels 1 then 3, it returns 3 after the second kart. With no karts
	/// the result is 0.
	/// </summary>
	public int GetHighestTotorialKartLevel()
	{
		if (debugSkipped) {
			return Config.Shared.Settings.Tutorial.numForceUpgrades;
		}
		Dictionary<uint, KartLevelInfo> kartInfos = Profile.KartLevels.GetAllKartInfos();
		int level = 0;
		foreach (KeyValuePair<uint, KartLevelInfo> pair in kartInfos) {
			level = Mathf.Max (pair.Value.level, level);
			if (level > Config.Shared.Settings.Tutorial.numForceUpgrades ) {
				return level;
			}
		}
		return level;
	}

	public string GetRaceScreenMessage()
	{
		if (debugSkipped) {
			return null;
		}

		// Checks run in priority order: the welcome message on race 0, the second-race prompt on
		// race 1, then at most one of the two one-shot messages.
		if( FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.HeavyTutorial ) && tutorialRacesComplete == 0 ) {
			if( FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.MapMeta ))
			{
				return Lang.Tran( "tutorial-welcome_map", null);
			}
			return Lang.Tran( "tutorial-welcome", "Welcome to Super Karts - Let’s get you racing, hit the ‘Race’ button when you’re ready.");
		}

		if( tutorialRacesComplete == 1 ) { 
			return Lang.Tran( "tutorial-second-race", "Time to race with the pros!" );
		}

		if( IsInTutorialPhaseOfMetaGame() ) {
			// The flag is set and saved before looking for a level-2 kart, so this message gets a
			// single chance even if no kart is at level 2 yet.
			if( ! hasShownKartText ) {
				hasShownKartText = true;
				Save();
				Dictionary<uint, KartLevelInfo> allKartInfos = Profile.KartLevels.GetAllKartInfos();
				foreach( KeyValuePair<uint, KartLevelInfo> kartInfo in allKartInfos)
				{
					if( kartInfo.Value.level == 2 )
					{
						return Lang.Tran( "tutorial-upgraded-kart", "Time to try out your faster kart!" );
					}
				}
			}
		}else if( !hasShownShopText ) {
			// Outside the tutorial phase, the shop hint is shown once; it is marked and saved
			// before returning.
			hasShownShopText = true;
			Save();
			return Lang.Tran( "tutorial-shop-suggestion", "Hey, why not check out the shop and grab your free daily box?" );
		}

		return null;

	}

	public bool DisallowMainMenuScrolling()
	{
		return IsOnRailsForPurchasingKart () || IsOnRailsForUpgradingKart () || ShouldLockHeavyTabs () || ShouldLockLightTabs () || ShouldShowRaceTutorial();
	}

	public bool IsOnFirstArena()
	{
		return IsInTutorialPhaseOfMetaGame ();
	}

	public void DebugSkip()
	{
		debugSkipped = true;
	}

	public void DebugDontSkip()
	{
		debugSkipped = false;
	}

	public bool IsDebugSkipped()
	{
		return debugSkipped;
	}

	public bool IsInTutorialPhaseOfMetaGame()
	{
		if( FeatureFlags.IsFeatureEnabled( FeatureFlags.FeatureType.MapMeta ))
		{
			int currentNodeId = Profile.MapProgress.GetCurrentNodeId();
			return currentNodeId <= Config.Shared.Settings.Tutorial.numMapNodesForTutorial;
		}

		// Null means there's no gating on this arena and thus no tutorial restrictions.
		ArenaTemplate arena = Profile.Arena.GetCurrentArena();
		// Without MapMeta, the tutorial phase lasts while the current arena is missing or needs no
		// garage or honor level.
		if (arena == null || ( arena.garageLevelRequired == 0 && arena.honorLevelRequired == 0 ) )
		{
			return true;
		}
		return false;
	}

}
