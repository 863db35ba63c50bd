using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;

/// <summary>
/// Progress of the kart upgrade that is running: the time left, a bar filling up to completion
/// and the premium price of finishing now, which falls as the time runs down.
/// </summary>
public class KartUpgradeProgress : MonoBehaviour
{
	public OrcaTextSymbol TimeLeft;
	public Image Fill;
	public OrcaCurrencyButton SkipButton;

	private void Update()
	{
		if (!Session.HasProfile)
		{
			return;
		}
		PlayerKartLevels kartLevels = Session.Instance.Profile.KartLevels;
		if (!kartLevels.IsUpgradingKart())
		{
			return;
		}

		long now = ServerTime.NowMs;
		long left = kartLevels.GetUpgradeTimeLeftMsecs(now);
		long total = kartLevels.GetTimeToUpgrade(kartLevels.GetCurrentUpgradingKart().id);

		if (TimeLeft != null)
		{
			TimeLeft.text = kartLevels.GetCurrentUpgradeTimeString(now);
		}

		if (Fill != null)
		{
			// The error codes (negative times) leave the bar empty.
			Fill.fillAmount = (total > 0 && left >= 0) ? 1f - Mathf.Clamp01((float)left / total) : 0f;
		}

		if (SkipButton != null)
		{
			Resource cost = kartLevels.GetCostToSkip(now);
			SkipButton.Populate(cost.type, cost.amount);
			SkipButton.CanAfford = Session.Instance.Profile.Resources.CanSpend(cost);
		}
	}

	/// <summary>
	/// Pays to finish the running upgrade now, once the requirements (the premium price and its
	/// confirmation) pass.
	/// </summary>
	public void Skip()
	{
		if (!Session.HasProfile || !Session.Instance.Profile.KartLevels.IsUpgradingKart())
		{
			return;
		}

		RequirementResult requirements = Session.Instance.Requirements.GetRequirementsToSkipCurrentKartUpgrade(true);
		requirements.Action(success =>
		{
			if (success)
			{
				Session.Instance.Comms.GameService.Queue(new PayToSkipKartCommand(Session.Instance.Profile));
			}
		});
	}
}
