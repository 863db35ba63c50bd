/*
 * Static helpers that each show a tutorial tryptic dialog at most once per device, remembered by a
 * flag in EnvironmentPrefs, and return the dialog or null when nothing was shown.
 */
using com.torvinex.orca.config;
using UnityEngine;

public class MainMenuTryptics : OrcaDialog
{
  const string KEY_ARENA2_JUMP = "MainMenuTryptics_Arena2Jump";
  const string KEY_SESSIONGOALS = "MainMenuTryptics_SessionGoals";
  const string KEY_KARTUPGRADE = "MainMenuTryptics_KartUpgrade";

	public static TutorialTrypticDialog ShowArena2JumpIfAppropriate(string newArena)
	{
		var trypticTemplate = Config.Shared.Settings.UI.trypticIntoArena2Arena;
		if (trypticTemplate != null && newArena == trypticTemplate.id && EnvironmentPrefs.GetInt(KEY_ARENA2_JUMP) == 0)
		{
			// The flag is set before the template lookups below, so a missing tryptic still counts
			// as shown.
			EnvironmentPrefs.SetInt(KEY_ARENA2_JUMP, 1);

		  // Picks the honor-progression variant when that feature flag is on, otherwise the other
		  // one.
		  var tryptic = FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression) ?
		    Config.Shared.Settings.UI.trypticIntoArena2 :
		    Config.Shared.Settings.UI.trypticIntoArena2Spanners;

			if (tryptic != null)
			{
				return TutorialTrypticDialog.Show(tryptic);
			}
		}

		return null;
	}

	public static TutorialTrypticDialog ShowSessionGoalsIfAppropriate(string newArena)
	{
		var arena = Config.Shared.GetArenaDatabaseById(newArena);
		if (arena != null && arena.sessionGoal != null && EnvironmentPrefs.GetInt(KEY_SESSIONGOALS) == 0)
		{
			EnvironmentPrefs.SetInt(KEY_SESSIONGOALS, 1);

			var trypticTemplate = Config.Shared.Settings.UI.trypticSessionGoal;
	    if (trypticTemplate != null)
	    {
          return TutorialTrypticDialog.Show(trypticTemplate);
	    }
		}
		return null;
	}
}
