/// <summary>
/// Reminds the player, on the next visit to the main menu, that a kart upgrade is affordable; its
/// button leads to the garage with the upgrade pointed at. It shows once for each affordable
/// upgrade level, and again after every lost race while an upgrade stays affordable.
/// </summary>
public static class KartUpgradeReminderDialog
{
	private static bool shouldShow;
	private static int remindedLevel = -1;

	/// <summary>
	/// Decides after a race whether the reminder is due; returns the decision.
	/// </summary>
	public static bool CalculateShouldShow(bool lostRace)
	{
		shouldShow = false;
		if (!Session.HasProfile)
		{
			return false;
		}
		PlayerKartLevels kartLevels = Session.Instance.Profile.KartLevels;
		if (kartLevels.IsUpgradingKart())
		{
			return false;
		}
		int level = kartLevels.GetUpgradeableKartLevel();
		shouldShow = level != -1 && (lostRace || level != remindedLevel);
		return shouldShow;
	}

	/// <summary>
	/// Shows the reminder when it is due; returns null otherwise.
	/// </summary>
	public static GenericCharacterDialog ShowIfAppropriate(MainMenu mainMenu)
	{
		if (!shouldShow || !Session.HasProfile)
		{
			return null;
		}
		shouldShow = false;
		remindedLevel = Session.Instance.Profile.KartLevels.GetUpgradeableKartLevel();

		GenericCharacterDialog dialog = GenericCharacterDialog.Show(Config.Shared.Settings.UI.kartUpgradeReminderGenericDialog);
		if (dialog != null)
		{
			// While the tutorial still forces upgrades, the pointer comes with a lightbox.
			bool force = Session.Instance.Profile.TutorialProgress.IsOnRailsForUpgradingKart();
			dialog.ClickedPrimary += () => mainMenu.GoToGarageScreen(false, true, force);
		}
		return dialog;
	}
}
