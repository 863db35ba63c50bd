using System.Collections.Generic;
using com.torvinex.orca.config;

/// <summary>
/// Offered when the player presses race while the selected kart has an upgrade that they can
/// afford, once for each kart level: upgrade now, or race on. Upgrading closes it with
/// CloseBecauseSkip set, so the race is skipped; any other close lets the race start.
/// </summary>
public class KartUpgradePreRace : OrcaDialog
{
	public OrcaTextSymbol Message;
	public OrcaCurrencyButton UpgradeButton;

	/// <summary>
	/// True when the dialog closed to skip the race for the upgrade.
	/// </summary>
	public bool CloseBecauseSkip { get; private set; }

	private static readonly HashSet<string> offered = new HashSet<string>();

	private KartTemplate kart;
	private KartUpgradePathTemplate upgrade;

	/// <summary>
	/// Returns null when there is nothing to offer, or it was offered already for this kart level.
	/// </summary>
	public static KartUpgradePreRace ShowIfAppropriate()
	{
		if (!Session.HasProfile)
		{
			return null;
		}
		PlayerKartLevels kartLevels = Session.Instance.Profile.KartLevels;
		uint kartId = kartLevels.GetSelectedKartId();
		if (kartLevels.IsUpgradingKart() || kartLevels.GetState(kartId) != PlayerKartLevels.State.BoughtCanUpgrade)
		{
			return null;
		}
		KartUpgradePathTemplate upgrade = kartLevels.GetNextUpgradeEntry(kartId);
		if (upgrade == null || !offered.Add(kartId + ":" + upgrade.level))
		{
			return null;
		}

		KartUpgradePreRace dialog = RootUI.Instance.AddDialogAsset<KartUpgradePreRace>(Config.Shared.Settings.UI.kartUpgradePreRace);
		if (dialog != null)
		{
			dialog.Init(Config.Shared.GetKartDatabaseById(kartId), upgrade);
		}
		return dialog;
	}

	private void Init(KartTemplate kart, KartUpgradePathTemplate upgrade)
	{
		this.kart = kart;
		this.upgrade = upgrade;

		if (Message != null)
		{
			Message.text = Lang.Tran("kart-upgrade-pre-race", new Dictionary<string, string>
			{
				{ "kartName", Lang.Tran(kart.name) },
				{ "level", upgrade.level.ToString() }
			}, "Upgrade [kartName] to level [level]?");
		}
		if (UpgradeButton != null)
		{
			UpgradeButton.Populate(ResourceUtils.UiResourceType.soft, upgrade.softCurrencyToUpgrade);
		}
	}

	/// <summary>
	/// The upgrade button's handler: starts the upgrade once its requirements pass, and skips the
	/// race.
	/// </summary>
	public void UpgradeClicked()
	{
		Session.Instance.Requirements.GetRequirementsToUpgrade(upgrade).Action(success =>
		{
			if (success)
			{
				Session.Instance.Profile.KartLevels.UpgradeKart(kart.id);
				CloseBecauseSkip = true;
				Close();
			}
		});
	}

	/// <summary>
	/// The race button's handler.
	/// </summary>
	public void RaceClicked()
	{
		Close();
	}
}
