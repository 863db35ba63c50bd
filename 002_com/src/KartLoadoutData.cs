/*
 * Holds the karts a player can pick from, each paired with its level, skin and tint, and tracks
 * which one is selected by its position in the list. Karts are added with AddKart. A kart is
 * chosen by id with SetSelectedKart, stepped to with SelectNext or SelectPrev, or picked to suit a
 * track's passives with SelectMatchingKart. The Get methods read the entry at the current position
 * and look up skin and tint in the shared config.
 */
using System;
using System.Collections.Generic;

using com.torvinex.orca.model;
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Karts are stored as template and level-info pairs. selectedIndex is an index into this list, not a
/// kart id.
/// </summary>
public class KartLoadoutData : PlayerComponent
{
	/// <summary>
	/// Position in availableKarts; it stays 0 until a selection succeeds, and the getters return
	/// null or 0 while it points past the end of the list.
	/// </summary>
	private int selectedIndex = 0;
	private List< KeyValuePair < KartTemplate, KartLevelInfo > > availableKarts = new List<KeyValuePair<KartTemplate, KartLevelInfo>>();

	public KartTemplate GetSelectedKart()
	{
		if (availableKarts.Count > selectedIndex && selectedIndex >= 0) {
			return availableKarts [selectedIndex].Key;
		}
			return null;
	}

	public int GetSelectedKartLevel()
	{
		if (availableKarts.Count > selectedIndex)
		{ 
			return availableKarts [selectedIndex].Value.level;
		}
		return 0;
	}

	public KartSkinTemplate GetSelectedKartSkin()
	{
		if (availableKarts.Count > selectedIndex)
		{
			return Config.Shared.GetKartSkinById (availableKarts [selectedIndex].Value.skin);
		}
		return null;
	}

	public KartTintTemplate GetSelectedKartTint()
	{
		if (availableKarts.Count > selectedIndex)
		{
			return Config.Shared.GetKartTintById (availableKarts [selectedIndex].Value.tint);
		}
		return null;
	}

	public void SetSelectedKart( uint kartId )
	{
		// Entries with a null template are skipped; an unknown id leaves the selection unchanged.
		int i = availableKarts.FindIndex(kv => kv.Key != null && kv.Key.id == kartId);

		if (i >= 0) {
			selectedIndex = i;
		}
	}

	public int GetNumAvailableKarts()
	{
		return availableKarts.Count;
	}

	public void AddKart(KartTemplate kart, int level, uint skin, uint tint)
	{
		KartLevelInfo info = new KartLevelInfo ();
		info.level = level;
		info.skin = skin;
		info.tint = tint;
		availableKarts.Add (new KeyValuePair<KartTemplate, KartLevelInfo> (kart, info));
	}

	public void SelectNext()
	{
		SelectDir (1);
	}

	public void SelectPrev()
	{
		SelectDir (-1);
	}

	/// <summary>
	/// Steps by increment and wraps at both ends, e.g. with 4 karts, going +1 from index 3 lands on
	/// 0. Karts whose template is not visible are skipped unless hidden content is shown. If no
	/// other kart qualifies, the loop stops when it comes back to the starting index.
	/// </summary>
	private void SelectDir( int increment )
	{ 
		int startIndex = selectedIndex;
		bool showHidden = DeviceSettings.ShowHiddenContent;
		do{ 
			selectedIndex += increment;
			if (selectedIndex < 0) {
				selectedIndex = availableKarts.Count - 1;
			} else if (selectedIndex >= availableKarts.Count) {
				selectedIndex = 0;
			}
			if (!showHidden && !availableKarts [selectedIndex].Key.visible)
			{
				continue;
			}
			break;
		}while( startIndex != selectedIndex);
	}

	/// <summary>
	/// Builds a fresh loadout holding every kart in the config database at the party-mode level,
	/// with skin and tint 0.
	/// </summary>
	public static KartLoadoutData CreateForPartyMode()
	{
		KartLoadoutData kartData = new KartLoadoutData ();

		foreach (KartTemplate kart in Config.Shared.KartDatabase) { 
			kartData.AddKart (kart, Config.Shared.Settings.Multiplayer.partyModeKartLevel, 0, 0);
		}
		return kartData;
	}

	public void SelectMatchingKart( TrackTemplate selectedTrack )
	{ 
		if( selectedTrack != null && selectedTrack.trackPassive != null && selectedTrack.trackPassive.worksWithPassives != null )
		{
			foreach (KeyValuePair<KartTemplate, KartLevelInfo> kartPair in availableKarts)
			{
				KartUpgradePathTemplate upgradePath = OrcaConfigUtils.GetUpgradePathForLevel( kartPair.Key, kartPair.Value.level );
				// Selects the first kart in list order whose upgrade path at its level has any of
				// its three passives in the track's list; if none matches, the selection is left
				// as it was.
				if( upgradePath != null && 
					( ArrayUtils.Contains( selectedTrack.trackPassive.worksWithPassives, upgradePath.primaryPassive ) ||
					ArrayUtils.Contains( selectedTrack.trackPassive.worksWithPassives, upgradePath.secondPassive ) ||
					ArrayUtils.Contains( selectedTrack.trackPassive.worksWithPassives, upgradePath.thirdPassive ) ) )
				{
					SetSelectedKart( kartPair.Key.id );
					break;
				}
			}
		}
	}
}
