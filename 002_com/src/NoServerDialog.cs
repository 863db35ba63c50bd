/*
 * Dialog shown without a server: Restart restarts the app, and Practice asks for confirmation
 * before sending the player to an offline ghost race.
 */
using UnityEngine;

public class NoServerDialog : OrcaDialog
{
	public void RestartClicked()
	{
		App.Instance.Restart();
	}

	public void PracticeClicked()
	{
		var popup = GenericCharacterDialog.ShowNoTemplate(null, null,
			Lang.Tran("practice-offline-confirm", "Practice?"),
			Lang.Tran("practice-offline-desc", "You can practice offline with a random kart and track, but you will not earn any rewards or level up your equipment"),
			Lang.Tran("practice-offline-yes", "Practice Now"),
			Lang.Tran("practice-offline-no", "Cancel"), true, true, true);
		if (popup != null)
		{
			// Only the primary (Practice Now) button starts the race.
			popup.ClickedPrimary += () =>
			{
				Session.Instance.Scenes.GoToGhostRace();
			};
		}
	}
}
