
using UnityEngine;

/// <summary>
/// Let the player know the app is unsafe and they need to upgrade.
/// This will close the app if quit.
/// </summary>
public class AppForcedUpgradeDialog : OrcaDialog
{
	public static GenericCharacterDialog Show(string url)
	{
		// All text arguments are null, so the dialog's wording comes from its asset.
		var dlg = GenericCharacterDialog.Show(
			Config.Shared.Settings.UI.appForcedUpgradeDialog,
			null,
			null,
			null,
			null,
			null
		);
		if (dlg != null)
		{
			// The primary button opens the given upgrade URL.
			dlg.ClickedPrimary += delegate ()
			{
				Application.OpenURL(url);
			};
		}
		return dlg;
	}
}
