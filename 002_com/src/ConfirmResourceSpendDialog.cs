/*
 * Asks the player to confirm spending an amount of a resource and reports the choice through a
 * bool callback: true for the spend button, false for close. Show only stores the resource and
 * callback on the new dialog; Start then fills the type name, amount, image and button handlers
 * from the resource's template. The dialog spends nothing itself, and the caller acts on the
 * callback.
 */
using System;
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmResourceSpendDialog : OrcaDialog
{
	[SerializeField]
	private Text resTypeTxt;

	[SerializeField]
	private Text resAmountTxt;

	[SerializeField]
	private Image resImage;

	[SerializeField]
	private OrcaButton closeBtn;

	[SerializeField]
	private OrcaCurrencyButton spendBtn;

	private Action<bool> callback;

	private Resource resource;

	public static ConfirmResourceSpendDialog Show(Resource resource, Action<bool> callback)
	{
		ConfirmResourceSpendDialog orcaDialog = RootUI.Instance.AddDialogAsset<ConfirmResourceSpendDialog>(Config.Shared.Settings.UI.confirmResourceSpendDialog);
		if (orcaDialog != null)
		{
			orcaDialog.callback = callback;
			orcaDialog.resource = resource;
		}
		return orcaDialog;
	}

	protected override void Start()
	{
		base.Start();
		// Without a resource, no texts, image or button handlers are set up, so the close and
		// spend buttons are not wired.
		if (resource == null)
		{
			return;
		}
		ResourceTemplate resourceTypeDatabaseById = Config.Shared.GetResourceTypeDatabaseById(resource.type);
		if ((bool)resTypeTxt)
		{
			resTypeTxt.text = Lang.Tran(resourceTypeDatabaseById.name);
		}
		if ((bool)resAmountTxt)
		{
			resAmountTxt.text = StringUtils.AddCommasToInt(resource.amount);
		}
		if ((bool)resImage)
		{
			Sprite sprite = AssetLoader.GetInstance().Load<Sprite>(resourceTypeDatabaseById.image);
			if ((bool)sprite)
			{
				resImage.sprite = sprite;
			}
		}
		if ((bool)closeBtn)
		{
			closeBtn.SetOnClick(CloseClicked);
		}
		if ((bool)spendBtn)
		{
			spendBtn.SetOnClick(SpendClick);
			// The spend button displays the same type and amount being confirmed.
			spendBtn.Populate(resource.type, resource.amount);
		}
	}

	protected override void CloseClicked()
	{
		base.CloseClicked();
		if (callback != null)
		{
			callback(false);
		}
	}

	private void SpendClick()
	{
		// The dialog starts closing before the callback runs, so the caller reacts with the dialog
		// already on its way out.
		Close();
		if (callback != null)
		{
			callback(true);
		}
	}
}
