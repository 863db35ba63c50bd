using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;

/// <summary>
/// Offers to open a loot box that the player owns; opening it shows its rewards once the server
/// has rolled them.
/// </summary>
public class OpenGachaDialog : OrcaDialog
{
	public OrcaTextSymbol Title;
	public OrcaTextSymbol Description;
	public Image BoxImage;

	private GachaBoxTemplate box;

	/// <summary>
	/// Opens the dialog for one of the player's boxes; returns null when the player has none.
	/// </summary>
	public static OpenGachaDialog ShowIfHasAnyBoxes()
	{
		if (!Session.HasProfile)
		{
			return null;
		}
		GachaBoxTemplate box = Session.Instance.Profile.Inventory.GetAnyOwnedGachaBox();
		if (box == null)
		{
			return null;
		}
		OpenGachaDialog dialog = RootUI.Instance.AddDialogAsset<OpenGachaDialog>(Config.Shared.Settings.UI.gachaOpenDlg);
		if (dialog != null)
		{
			dialog.Init(box);
		}
		return dialog;
	}

	private void Init(GachaBoxTemplate box)
	{
		this.box = box;
		if (Title != null)
		{
			Title.text = Lang.Tran(box.name).ToUpper();
		}
		if (Description != null)
		{
			Description.text = Lang.Tran(box.desc);
		}
		if (BoxImage != null)
		{
			BoxImage.SetIconAsset(box.icon);
		}
	}

	/// <summary>
	/// The open button's handler.
	/// </summary>
	public void OpenClicked()
	{
		Close();
		Session.Instance.Profile.Inventory.OpenGachaBox(box);
	}
}
