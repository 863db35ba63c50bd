using com.torvinex.orca.config;

/// <summary>
/// Levels the player up once they hold the xp for the next level, and shows the new level with
/// its rewards.
/// </summary>
public class PlayerLevelUpDialog : OrcaDialog
{
	public OrcaTextSymbol LevelText;
	public CurrencySymbol SoftReward;
	public CurrencySymbol PremiumReward;

	/// <summary>
	/// Queues the level-up and opens the dialog when the player is ready for the next level;
	/// returns null otherwise. The level-up is queued even when the dialog's view can't be loaded.
	/// </summary>
	public static PlayerLevelUpDialog ShowIfReadyToLevelUp()
	{
		if (!Session.HasProfile)
		{
			return null;
		}
		PlayerXpLevel xpLevel = Session.Instance.Profile.XpLevel;
		if (!xpLevel.CheckIfReadyToLevelUp())
		{
			return null;
		}

		PlayerLevel newLevel = null;
		foreach (PlayerLevel level in Config.Shared.PlayerLevels)
		{
			if (level.level == xpLevel.GetLevel() + 1)
			{
				newLevel = level;
				break;
			}
		}
		xpLevel.QueueLevelUp();

		PlayerLevelUpDialog dialog = RootUI.Instance.AddDialogAsset<PlayerLevelUpDialog>(Config.Shared.Settings.UI.levelUpDialog);
		if (dialog != null && newLevel != null)
		{
			dialog.Init(newLevel);
		}
		return dialog;
	}

	private void Init(PlayerLevel level)
	{
		if (LevelText != null)
		{
			LevelText.text = StringUtils.AddCommasToInt(level.level);
		}
		if (SoftReward != null)
		{
			SoftReward.gameObject.SetActive(level.softReward > 0);
			SoftReward.SetValue(ResourceUtils.Create(Config.Shared.GetSoftCurrency(), level.softReward));
		}
		if (PremiumReward != null)
		{
			PremiumReward.gameObject.SetActive(level.premiumReward > 0);
			PremiumReward.SetValue(ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), level.premiumReward));
		}
	}
}
