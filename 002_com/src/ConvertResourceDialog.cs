/*
 * Offers to convert one resource into another and queues a conversion command when the player
 * confirms. ShowConvertFromPremium prices the wanted resource in premium currency using its
 * template's premiumConversion and opens Show with that premium amount as the source. Show stores
 * the source, target and callback. Start shows both amounts and icons and marks the button
 * affordable unless spending the source fails on cost. BuyClicked closes the dialog and runs the
 * spend requirement. On success it queues a ConvertResourceCommand to the game service and reports
 * true; on failure it reports false, and closing also reports false.
 */
using System;
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;

public class ConvertResourceDialog : OrcaDialog
{
	[SerializeField]
	private Text convertFromTxt;

	[SerializeField]
	private Image convertFromImg;

	[SerializeField]
	private Text convertToTxt;

	[SerializeField]
	private Image convertToImg;

	[SerializeField]
	private OrcaCurrencyButton btn;

	private Action<bool> callback;

	private Resource from;

	private Resource to;

	public static void ShowConvertFromPremium(Resource resource, Action<bool> callback)
	{
		ResourceTemplate targetTemplate = Config.Shared.GetResourceTypeDatabaseById(resource.type);
		// Converts the wanted amount into the premium amount to charge, using the target
		// resource's own conversion rate.
		int amountRaw = ResourceConversions.Convert(targetTemplate.premiumConversion, resource.amount);
		Resource from = ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), amountRaw);
		Show(from, resource, callback);
	}

	public static ConvertResourceDialog Show(Resource from, Resource to, Action<bool> callback)
	{
		ConvertResourceDialog orcaDialog = RootUI.Instance.AddDialogAsset<ConvertResourceDialog>(Config.Shared.Settings.UI.convertResourceDialog);
		if (orcaDialog != null)
		{
			orcaDialog.callback = callback;
			orcaDialog.from = from;
			orcaDialog.to = to;
		}
		return orcaDialog;
	}

	protected override void Start()
	{
		// If either resource is missing, nothing is displayed and the button is not populated.
		if (from == null || to == null)
		{
			return;
		}
		ResourceTemplate fromTemplate = Config.Shared.GetResourceTypeDatabaseById(from.type);
		ResourceTemplate toTemplate = Config.Shared.GetResourceTypeDatabaseById(to.type);
		if ((bool)convertFromTxt)
		{
			convertFromTxt.text = StringUtils.AddCommasToInt(from.amount);
		}
		if ((bool)convertFromImg)
		{
			Sprite sprite = AssetLoader.GetInstance().Load<Sprite>(fromTemplate.image);
			if ((bool)sprite)
			{
				convertFromImg.sprite = sprite;
			}
		}
		if ((bool)convertToTxt)
		{
			convertToTxt.text = StringUtils.AddCommasToInt(to.amount);
		}
		if ((bool)convertToImg)
		{
			Sprite sprite2 = AssetLoader.GetInstance().Load<Sprite>(toTemplate.image);
			if ((bool)sprite2)
			{
				convertToImg.sprite = sprite2;
			}
		}
		if ((bool)btn)
		{
			btn.Populate(from.type, from.amount);
			RequirementResult requirementsToSpend = Session.Instance.Requirements.GetRequirementsToSpend(from, false);
			// Only cost-related failures mark the button unaffordable; other failed requirements
			// leave it looking affordable.
			btn.CanAfford = !requirementsToSpend.HasCostRelatedFailure;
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

	public void BuyClicked()
	{
		Close();
		RequirementResult requirementsToSpend = Session.Instance.Requirements.GetRequirementsToSpend(from, false);
		// The requirement result reports success through this delegate, and the conversion command
		// is queued only when it reports true.
		requirementsToSpend.Action(delegate(bool success)
		{
			if (success)
			{
				UserProfile profile = Session.Instance.Profile;
				ConvertResourceCommand payload = new ConvertResourceCommand(profile, from, to);
				Session.Instance.Comms.GameService.Queue(payload);
				callback(true);
			}
			else
			{
				callback(false);
			}
		});
	}
}
