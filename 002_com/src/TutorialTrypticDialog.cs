using com.torvinex.orca.config;

/// <summary>
/// Three-panel tutorial: each panel shows one step of a tryptic template.
/// </summary>
public class TutorialTrypticDialog : OrcaDialog
{
	/// <summary>
	/// The three panels, in step order.
	/// </summary>
	public TutorialTrypticItemSymbol[] Items;

	/// <summary>
	/// Returns null when the template is null or the dialog's view can't be loaded.
	/// </summary>
	public static TutorialTrypticDialog Show(TutorialTryptic tryptic)
	{
		if (tryptic == null)
		{
			return null;
		}
		TutorialTrypticDialog dialog = RootUI.Instance.AddDialogAsset<TutorialTrypticDialog>(Config.Shared.Settings.UI.tutorialTrypticDialog);
		if (dialog != null)
		{
			dialog.Init(tryptic);
		}
		return dialog;
	}

	private void Init(TutorialTryptic tryptic)
	{
		if (Items == null)
		{
			return;
		}
		for (int i = 0; i < Items.Length; i++)
		{
			if (Items[i] != null)
			{
				Items[i].Populate(tryptic, i + 1);
			}
		}
	}

	/// <summary>
	/// The continue button's handler.
	/// </summary>
	public void OnContinueClicked()
	{
		Close();
	}
}
