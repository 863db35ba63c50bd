using UnityEngine;
using com.torvinex.orca.config;

/// <summary>
/// One shop item up close: its box, its price and, while it is on cooldown, the time until it can
/// be claimed again and the video extra when that is on offer.
/// </summary>
public class ShopItemDialog : OrcaDialog
{
	public OrcaTextSymbol Title;
	public OrcaTextSymbol Description;
	public OrcaTextSymbol TimeLeft;
	public OrcaCurrencyButton BuyButton;
	public GameObject VideoButton;

	private ShopItem item;

	public void Init(ShopItem item)
	{
		this.item = item;

		GachaBoxTemplate box = item.gachaBox;
		if (Title != null && box != null)
		{
			Title.text = Lang.Tran(box.name).ToUpper();
		}
		if (Description != null)
		{
			Description.text = Lang.Tran(item.subtitle);
		}
		if (BuyButton != null)
		{
			if (item.premiumCurrencyCost != 0)
			{
				BuyButton.Populate(ResourceUtils.UiResourceType.premium, item.premiumCurrencyCost);
			}
			else
			{
				BuyButton.Populate(ResourceUtils.UiResourceType.soft, item.softCurrencyCost);
			}
		}
		Refresh();
	}

	protected override void Update()
	{
		base.Update();
		Refresh();
	}

	private void Refresh()
	{
		if (item == null || !Session.HasProfile)
		{
			return;
		}
		PlayerShopItemTracker tracker = Session.Instance.Profile.ShopItemTracker;
		long now = ServerTime.NowMs;
		bool available = tracker.IsItemAvailable(item.id, now);

		if (BuyButton != null)
		{
			BuyButton.interactable = available;
			BuyButton.CanAfford = !Session.Instance.Requirements.GetRequirementsForShopItem(item).HasCostRelatedFailure;
		}
		if (TimeLeft != null)
		{
			long? left = tracker.GetTimeRemaining(item.id, now);
			TimeLeft.gameObject.SetActive(!available && left != null);
			if (!available && left != null)
			{
				TimeLeft.text = tracker.GetTimeLeftString(left.Value);
			}
		}
		GameObjectUtils.SetActiveIfExists(VideoButton, tracker.IsVideoExtraAvailable(item.id, now) && OrcaAds.IsAdAvailble());
	}

	/// <summary>
	/// The buy button's handler: the claim goes through the item's requirements (price and
	/// confirmation) and closes the dialog.
	/// </summary>
	public void BuyClicked()
	{
		Session.Instance.Profile.ShopItemTracker.ItemClaimed(item.id, ServerTime.NowMs, false);
		Close();
	}

	/// <summary>
	/// The video button's handler: the video extra is claimed once the video has been watched to
	/// the end.
	/// </summary>
	public void VideoClicked()
	{
		OrcaAds.Finished -= OnVideoFinished;
		OrcaAds.Finished += OnVideoFinished;
		OrcaAds.Show();
	}

	private void OnVideoFinished()
	{
		OrcaAds.Finished -= OnVideoFinished;
		Session.Instance.Profile.ShopItemTracker.ItemClaimed(item.id, ServerTime.NowMs, true);
		Close();
	}

	public override void OnCloseComplete()
	{
		base.OnCloseComplete();
		OrcaAds.Finished -= OnVideoFinished;
	}
}
