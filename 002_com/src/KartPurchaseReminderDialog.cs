/// <summary>
/// Reminds the player, on the next visit to the main menu, that a new kart can be bought; its
/// button leads to the garage with the kart pointed at. It shows once for each kart.
/// </summary>
public static class KartPurchaseReminderDialog
{
	private static bool shouldShow;
	private static uint remindedKartId;

	/// <summary>
	/// Decides after a race whether the reminder is due.
	/// </summary>
	public static void CalculateShouldShow()
	{
		shouldShow = false;
		if (!Session.HasProfile || Session.Instance.Profile.KartLevels.IsUpgradingKart())
		{
			return;
		}
		uint kartId = Session.Instance.Profile.KartLevels.GetPurchaseableKart();
		shouldShow = kartId != 0 && kartId != remindedKartId;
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
		remindedKartId = Session.Instance.Profile.KartLevels.GetPurchaseableKart();

		GenericCharacterDialog dialog = GenericCharacterDialog.Show(Config.Shared.Settings.UI.kartPurchaseReminderGenericDialog);
		if (dialog != null)
		{
			// While the player has no more than one kart, the pointer comes with a lightbox.
			bool force = Session.Instance.Profile.TutorialProgress.IsOnRailsForPurchasingKart();
			dialog.ClickedPrimary += () => mainMenu.GoToGarageScreen(true, false, force);
		}
		return dialog;
	}
}
