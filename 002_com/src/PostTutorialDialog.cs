using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered once after the first tutorial race: the player names themself, starting from the name
/// they have.
/// </summary>
public class PostTutorialDialog : OrcaDialog
{
	public InputField NameInput;
	/// <summary>
	/// Shown while the typed name is not a valid one.
	/// </summary>
	public GameObject InvalidName;

	/// <summary>
	/// Opens the dialog when the tutorial asks for it, and marks it shown; returns null otherwise.
	/// </summary>
	public static PostTutorialDialog ShowIfAppropriate()
	{
		if (!Session.HasProfile || !Session.Instance.Profile.TutorialProgress.ShouldShowPostRaceRename())
		{
			return null;
		}
		PostTutorialDialog dialog = RootUI.Instance.AddDialogAsset<PostTutorialDialog>(Config.Shared.Settings.UI.postTutorialNameDlg);
		if (dialog != null)
		{
			Session.Instance.Profile.TutorialProgress.SetShownPostRaceRename();
			dialog.Init(Session.Instance.Profile.Name);
		}
		return dialog;
	}

	private void Init(string name)
	{
		if (NameInput != null)
		{
			NameInput.text = name;
		}
		GameObjectUtils.SetActiveIfExists(InvalidName, false);
	}

	/// <summary>
	/// The OK button's handler: saves the name and closes, or keeps the dialog open on an invalid
	/// name.
	/// </summary>
	public void OkClicked()
	{
		string name = NameInput != null ? NameInput.text : string.Empty;
		if (UserProfile.DoChangeName(Session.Instance, name, true))
		{
			Close();
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(InvalidName, true);
		}
	}
}
