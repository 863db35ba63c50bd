using UnityEngine;
using com.torvinex.orca.config;
using com.torvinex.unityui;

/// <summary>
/// The garage's page for one kart, inside the dialog that the main menu opens: name, power level,
/// and the button that buys the kart or starts its next upgrade, with its soft-currency price and
/// upgrade time. Buying or upgrading closes the dialog.
/// </summary>
public class KartUpgradeMenu : MonoBehaviour
{
	public OrcaTextSymbol KartName;
	public KartPowerLevelSymbol PowerLevel;
	public OrcaTextSymbol UpgradeTime;
	public OrcaCurrencyButton BuyButton;
	public OrcaCurrencyButton UpgradeButton;
	/// <summary>
	/// Shown when the kart is owned and at its last level.
	/// </summary>
	public GameObject MaxLevel;
	/// <summary>
	/// Shown while the player's progress does not unlock the kart yet.
	/// </summary>
	public GameObject Locked;

	private KartTemplate kart;

	/// <summary>
	/// tutorialArrow points the tutorial arrow at the button to press.
	/// </summary>
	public void Populate(KartTemplate kart, bool tutorialArrow)
	{
		this.kart = kart;
		PlayerKartLevels kartLevels = Session.Instance.Profile.KartLevels;
		PlayerKartLevels.State state = kartLevels.GetState(kart.id);

		if (KartName != null)
		{
			KartName.text = Lang.Tran(kart.name);
		}
		if (PowerLevel != null)
		{
			PowerLevel.Populate(Session.Instance.Profile, kart.id);
		}

		bool canBuy = state == PlayerKartLevels.State.CanBuyForFirstTime || state == PlayerKartLevels.State.CanBuyForFirstTimeNoCurrency;
		bool canUpgrade = state == PlayerKartLevels.State.Bought || state == PlayerKartLevels.State.BoughtCanUpgrade;
		int cost = kartLevels.GetSoftCurrencyCost(kart.id);

		if (BuyButton != null)
		{
			BuyButton.gameObject.SetActive(canBuy);
			BuyButton.Populate(ResourceUtils.UiResourceType.soft, cost);
			BuyButton.CanAfford = state == PlayerKartLevels.State.CanBuyForFirstTime;
		}
		if (UpgradeButton != null)
		{
			UpgradeButton.gameObject.SetActive(canUpgrade);
			UpgradeButton.Populate(ResourceUtils.UiResourceType.soft, cost);
			UpgradeButton.CanAfford = state == PlayerKartLevels.State.BoughtCanUpgrade;
		}
		if (UpgradeTime != null)
		{
			UpgradeTime.gameObject.SetActive(canBuy || canUpgrade);
			UpgradeTime.text = kartLevels.GetUpgradeTimeString(kart.id);
		}
		GameObjectUtils.SetActiveIfExists(MaxLevel, state == PlayerKartLevels.State.MaxLevel);
		GameObjectUtils.SetActiveIfExists(Locked, state == PlayerKartLevels.State.DisabledNotAtLevel);

		if (tutorialArrow)
		{
			if (canBuy && BuyButton != null)
			{
				TutorialUtils.PointAtSomething(BuyButton.gameObject);
			}
			else if (canUpgrade && UpgradeButton != null)
			{
				TutorialUtils.PointAtSomething(UpgradeButton.gameObject);
			}
		}
	}

	/// <summary>
	/// The buy button's handler: buys the kart once the requirements pass.
	/// </summary>
	public void BuyClicked()
	{
		KartUpgradePathTemplate first = Session.Instance.Profile.KartLevels.GetFirstUpgradeEntry(kart.id);
		if (first == null)
		{
			return;
		}
		Session.Instance.Requirements.GetRequirementsToBuy(kart, first).Action(success =>
		{
			if (success)
			{
				TutorialUtils.DestroyPointer();
				Session.Instance.Profile.KartLevels.BuyKart(kart.id);
				CloseMenu();
			}
		});
	}

	/// <summary>
	/// The upgrade button's handler: starts the next upgrade once the requirements pass.
	/// </summary>
	public void UpgradeClicked()
	{
		KartUpgradePathTemplate next = Session.Instance.Profile.KartLevels.GetNextUpgradeEntry(kart.id);
		if (next == null)
		{
			return;
		}
		Session.Instance.Requirements.GetRequirementsToUpgrade(next).Action(success =>
		{
			if (success)
			{
				TutorialUtils.DestroyPointer();
				Session.Instance.Profile.KartLevels.UpgradeKart(kart.id);
				CloseMenu();
			}
		});
	}

	/// <summary>
	/// The close button's handler.
	/// </summary>
	public void CloseMenu()
	{
		SABaseDialog dialog = GetComponentInParent<SABaseDialog>();
		if (dialog != null)
		{
			dialog.Close();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
