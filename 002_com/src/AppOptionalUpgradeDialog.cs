/*
 * Opens the shared character dialog set up for optional app upgrades and, if it opens, makes its
 * primary button open the given URL.
 */
using UnityEngine;

public class AppOptionalUpgradeDialog : OrcaDialog
{
	public static GenericCharacterDialog Show(string url)
	{
		GenericCharacterDialog genericCharacterDialog = GenericCharacterDialog.Show(Config.Shared.Settings.UI.appOptionalUpgradeDialog);
		if (genericCharacterDialog != null)
		{
			genericCharacterDialog.ClickedPrimary += delegate()
			{
				Application.OpenURL(url);
			};
		}
		return genericCharacterDialog;
	}
}
