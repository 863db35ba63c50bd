
using UnityEngine;

/// <summary>
/// Let the player know the app is in maintenance.
/// This will close the app if quit.
/// </summary>
public class AppInMaintenanceDialog : OrcaDialog
{
	public static GenericCharacterDialog Show()
	{
		// Uses localised text with English fallbacks.
		var dlg = GenericCharacterDialog.Show(
			Config.Shared.Settings.UI.appInMaintenanceDialog,
			null,
			null,
			Lang.Tran("in-maintenance", "We are improving the game, please try again later."),
			Lang.Tran("restart", "Restart"),
			null
		);
		if (dlg != null)
		{
			// The primary button restarts the app rather than closing the dialog.
			dlg.ClickedPrimary += delegate ()
			{
				App.Instance.Restart();
			};
		}

		return null;
	}

}
