/*
 * Shows a scrolling list of arenas after a race, with the honor gained and each arena's progress
 * animated from the pre-race honor to the current honor. ConsiderQueuing keeps the two honor
 * values in static fields only when honor-based progression is on, map meta is off, and the
 * tutorial race just finished asks for meta progress. ShowIfQueued later opens the dialog from
 * those stored values once a profile exists, then clears the flag so it shows only once. Show
 * loads the dialog asset, and Init builds one tab per arena, highest first.
 */
using System.Collections.Generic;
using com.torvinex.orca.config;

public class ArenaLevelProgressDialog : OrcaDialog
{
	public ArenaProgressItem ArenaPrefab;

	public TabScroller Scroller;

	public OrcaTextSymbol HonorIncrease;

	private static bool queued;

	private static int queuedHonorPreRace;

	private static int queuedHonorNow;

	public static bool ShowIfQueued()
	{
		if (queued && Session.HasProfile)
		{
			Show(Session.Instance.Profile, queuedHonorPreRace, queuedHonorNow);
			queued = false;
			return true;
		}
		return false;
	}

	public static bool ConsiderQueuing(int honorPreRace, int honorNow)
	{
		if (Session.HasProfile && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression) && !FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta))
		{
			// The tutorial race index points at the next race, so one is subtracted to get the
			// race just finished, clamped at 0. For example, index 3 gives race 2, and index 0
			// gives race 0.
			int finishedRaceIndex = System.Math.Max(0, Session.Instance.Profile.TutorialProgress.GetTutorialRaceIndex() - 1);
			TutorialRace tutorialRace = TutorialUtils.GetTutorialRace(finishedRaceIndex);
			if (tutorialRace != null && tutorialRace.raceResultsShowMetaProgress)
			{
				queued = true;
				queuedHonorPreRace = honorPreRace;
				queuedHonorNow = honorNow;
				return true;
			}
			// A request queued earlier is dropped when the finished race does not show meta
			// progress. When the feature checks fail, the queued state is left unchanged.
			queued = false;
		}
		return false;
	}

	public static ArenaLevelProgressDialog Show(UserProfile profile, int honorPreRace, int honorNow)
	{
		ArenaLevelProgressDialog orcaDialog = RootUI.Instance.AddDialogAsset<ArenaLevelProgressDialog>(Config.Shared.Settings.UI.arenaLevelProgressDialog);
		if (orcaDialog != null)
		{
			orcaDialog.Init(profile, honorPreRace, honorNow);
		}
		return orcaDialog;
	}

	private void Init(UserProfile profile, int honorPreRace, int honorNow)
	{
		if (HonorIncrease != null)
		{
			HonorIncrease.text = "+" + (honorNow - honorPreRace);
		}
		ArenaTemplate currentArena = ProgressionUtils.GetCurrentArena(profile);
		ArenaTemplate nextArena = ProgressionUtils.GetNextArena(profile);
		ArenaProgressItem arenaProgressItem = null;
		List<ArenaTemplate> sortedArenasHighestFirst = ProgressionUtils.GetSortedArenasHighestFirst();
		foreach (ArenaTemplate item in sortedArenasHighestFirst)
		{
			UnityEngine.GameObject gameObject = Scroller.AddTab(ArenaPrefab);
			if (gameObject != null)
			{
				ArenaProgressItem component = gameObject.GetComponent<ArenaProgressItem>();
				// Honor stands in for the level here: each tab counts up from the pre-race honor
				// to the current honor after a 1.5 s delay. Every tab is shown with upgrade
				// effects and photos, and every tab except the current arena also shows progress.
				component.Init(item, honorNow, true, true, item != currentArena, honorPreRace, 1.5f);
				if (item == nextArena)
				{
					arenaProgressItem = component;
				}
			}
		}
		// Brings the next arena's tab into view. If no tab matched the next arena, the scroll
		// position is left as the scroller set it.
		if (arenaProgressItem != null)
		{
			Scroller.Show(arenaProgressItem, false);
		}
	}
}
