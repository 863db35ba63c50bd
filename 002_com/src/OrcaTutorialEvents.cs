/*
 * Maps tutorial phases to analytics steps for two tutorial flows. Each step holds a flow name, a
 * numeric phase ID and a snake_case phase name. Each flow has its own static dictionary of steps.
 * Get(flow, phase) chooses the dictionary and looks up the phase, and Get(phase) first picks the
 * flow from the TutorialV2 feature flag. A phase with no entry in the chosen flow's dictionary
 * yields null, so callers must handle that.
 */
using System.Collections.Generic;
using UnityEngine;

public static class OrcaTutorialEvents
{
	/// <summary>
	/// Chooses which step table Get uses; any value other than VersionOne falls through to the
	/// VersionTwo table.
	/// </summary>
	public enum Flow
	{
		VersionOne,
		VersionTwo
	}

	/// <summary>
	/// Lists the phases of both flows combined, but each table maps only some of them. OpenMap,
	/// FirstRaceNow, FirstControlPass, SecondControlPass, MetaMenuLoads, FifthRaceStart and
	/// FifthRaceFinish appear only in VersionTwo. NameScreenShow and NameScreenClose appear only in
	/// VersionOne.
	/// </summary>
	public enum Phase
	{
		Start,
		OpenMap,
		FirstRaceNow,
		FirstRaceStart,
		FirstWeaponPickup,
		FirstWeaponFired,
		SecondWeaponPickup,
		SecondWeaponFired,
		FirstControlPass,
		SecondControlPass,
		FirstLapComplete,
		FirstRaceFinish,
		NameScreenShow,
		NameScreenClose,
		SecondRaceStart,
		SecondRaceFinish,
		MetaMenuLoads,
		FirstUpgradeGarage,
		FirstUpgradeGarageComplete,
		ThirdRaceStart,
		ThirdRaceFinish,
		SecondUpgradeGarage,
		SecondUpgradeGarageComplete,
		TrypticAbilityComplete,
		FourthRaceStart,
		FourthRaceFinish,
		FifthRaceStart,
		FifthRaceFinish,
		Finish
	}

	/// <summary>
	/// An immutable record, set once in the constructor, of what gets reported for one phase in one
	/// flow.
	/// </summary>
	public class TutorialStep
	{
		public readonly string Flow;
		/// <summary>
		/// In each table, IDs rise in listed order from 10 to 1000. The same phase can have
		/// different IDs in the two flows: FirstWeaponPickup is 110 in VersionOne but 210 in
		/// VersionTwo. The same ID can also mean different phases, such as 110, which is
		/// FirstControlPass in VersionTwo. Only Flow tells them apart.
		/// </summary>
		public readonly int PhaseId;
		public readonly string PhaseName;

		public TutorialStep(string flow, int phaseId, string phaseName)
		{
			Flow = flow;
			PhaseId = phaseId;
			PhaseName = phaseName;
		}
	}

	/// <summary>
	/// Flow name stamped on every VersionOne step.
	/// </summary>
	private static readonly string VersionOneFlow = "tutorial_v1_updated";
	private static readonly Dictionary<Phase, TutorialStep> VersionOne = new Dictionary<Phase, TutorialStep>()
	{
		{ Phase.Start, new TutorialStep(VersionOneFlow, 10, "start") },
		{ Phase.FirstRaceStart, new TutorialStep(VersionOneFlow, 100, "first_race_start") },
		{ Phase.FirstWeaponPickup, new TutorialStep(VersionOneFlow, 110, "first_weapon_pickup") },
		{ Phase.FirstWeaponFired, new TutorialStep(VersionOneFlow, 120, "first_weapon_fired") },
		{ Phase.SecondWeaponPickup, new TutorialStep(VersionOneFlow, 130, "second_weapon_pickup") },
		{ Phase.SecondWeaponFired, new TutorialStep(VersionOneFlow, 140, "second_weapon_fired") },
		{ Phase.FirstRaceFinish, new TutorialStep(VersionOneFlow, 150, "first_race_finish") },
		{ Phase.NameScreenShow, new TutorialStep(VersionOneFlow, 170, "name_screen_show") },
		{ Phase.NameScreenClose, new TutorialStep(VersionOneFlow, 180, "name_screen_close") },
		{ Phase.SecondRaceStart, new TutorialStep(VersionOneFlow, 200, "second_race_start") },
		{ Phase.SecondRaceFinish, new TutorialStep(VersionOneFlow, 250, "second_race_finish") },
		{ Phase.FirstUpgradeGarage, new TutorialStep(VersionOneFlow, 270, "first_upgrade_garage") },
		{ Phase.FirstUpgradeGarageComplete, new TutorialStep(VersionOneFlow, 280, "first_upgrade_complete") },
		{ Phase.ThirdRaceStart, new TutorialStep(VersionOneFlow, 300, "third_race_start") },
		{ Phase.ThirdRaceFinish, new TutorialStep(VersionOneFlow, 350, "third_race_finish") },
		{ Phase.SecondUpgradeGarage, new TutorialStep(VersionOneFlow, 370, "second_upgrade_garage") },
		{ Phase.SecondUpgradeGarageComplete, new TutorialStep(VersionOneFlow, 380, "second_upgrade_complete") },
		{ Phase.TrypticAbilityComplete, new TutorialStep(VersionOneFlow, 390, "triptych_ability_complete") },
		{ Phase.FourthRaceStart, new TutorialStep(VersionOneFlow, 400, "fourth_race_start") },
		{ Phase.FourthRaceFinish, new TutorialStep(VersionOneFlow, 450, "fourth_race_finish") },
		{ Phase.Finish, new TutorialStep(VersionOneFlow, 1000, "finish") }
	};

	/// <summary>
	/// Flow name stamped on every VersionTwo step.
	/// </summary>
	private static readonly string VersionTwoFlow = "tutorial_v2";
	private static readonly Dictionary<Phase, TutorialStep> VersionTwo = new Dictionary<Phase, TutorialStep>()
	{
		{ Phase.Start, new TutorialStep(VersionTwoFlow, 10, "start") },
		{ Phase.OpenMap, new TutorialStep(VersionTwoFlow, 30, "open_map") },
		{ Phase.FirstRaceNow, new TutorialStep(VersionTwoFlow, 50, "first_race_now") },
		{ Phase.FirstRaceStart, new TutorialStep(VersionTwoFlow, 100, "first_race_start") },
		{ Phase.FirstControlPass, new TutorialStep(VersionTwoFlow, 110, "first_control_pass") },
		{ Phase.SecondControlPass, new TutorialStep(VersionTwoFlow, 120, "second_control_pass") },
		{ Phase.FirstRaceFinish, new TutorialStep(VersionTwoFlow, 150, "first_race_finish") },
		{ Phase.SecondRaceStart, new TutorialStep(VersionTwoFlow, 200, "second_race_start") },
		{ Phase.FirstWeaponPickup, new TutorialStep(VersionTwoFlow, 210, "first_weapon_pickup") },
		{ Phase.FirstWeaponFired, new TutorialStep(VersionTwoFlow, 220, "first_weapon_fired") },
		{ Phase.SecondWeaponPickup, new TutorialStep(VersionTwoFlow, 230, "second_weapon_pickup") },
		{ Phase.SecondWeaponFired, new TutorialStep(VersionTwoFlow, 240, "second_weapon_fired") },
		{ Phase.SecondRaceFinish, new TutorialStep(VersionTwoFlow, 250, "second_race_finish") },
		{ Phase.MetaMenuLoads, new TutorialStep(VersionTwoFlow, 270, "meta_menu_loads") },
		{ Phase.ThirdRaceStart, new TutorialStep(VersionTwoFlow, 300, "third_race_start") },
		{ Phase.ThirdRaceFinish, new TutorialStep(VersionTwoFlow, 350, "third_race_finish") },
		{ Phase.FourthRaceStart, new TutorialStep(VersionTwoFlow, 400, "fourth_race_start") },
		{ Phase.FourthRaceFinish, new TutorialStep(VersionTwoFlow, 450, "fourth_race_finish") },
		{ Phase.FirstUpgradeGarage, new TutorialStep(VersionTwoFlow, 470, "first_upgrade_garage") },
		{ Phase.FirstUpgradeGarageComplete, new TutorialStep(VersionTwoFlow, 480, "first_upgrade_complete") },
		{ Phase.FifthRaceStart, new TutorialStep(VersionTwoFlow, 500, "fifth_race_start") },
		{ Phase.FifthRaceFinish, new TutorialStep(VersionTwoFlow, 550, "fifth_race_finish") },
		{ Phase.SecondUpgradeGarage, new TutorialStep(VersionTwoFlow, 570, "second_upgrade_garage") },
		{ Phase.SecondUpgradeGarageComplete, new TutorialStep(VersionTwoFlow, 580, "second_upgrade_complete") },
		{ Phase.TrypticAbilityComplete, new TutorialStep(VersionTwoFlow, 590, "triptych_ability_complete") },
		{ Phase.Finish, new TutorialStep(VersionTwoFlow, 1000, "finish") }
	};

	/// <summary>
	/// Example: Get(Flow.VersionOne, Phase.OpenMap) returns null because VersionOne has no OpenMap
	/// entry, while Get(Flow.VersionTwo, Phase.FirstUpgradeGarage) returns the step with ID 470.
	/// </summary>
	public static TutorialStep Get(Flow flow, Phase phase)
	{
		var map = (flow != Flow.VersionOne) ? VersionTwo : VersionOne;
		TutorialStep result = null;
		if (map.TryGetValue(phase, out result))
		{
			return result;
		}
		return null;
	}

	public static TutorialStep Get(Phase phase)
	{
		// The flow is looked up through FeatureFlags on every call rather than cached here, so a
		// flag change switches tables for later calls.
		Flow activeFlow = GetActiveFlow();
		return Get(activeFlow, phase);
	}

	private static Flow GetActiveFlow()
	{
		if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.TutorialV2))
		{
			return Flow.VersionTwo;
		}
		return Flow.VersionOne;
	}
}
