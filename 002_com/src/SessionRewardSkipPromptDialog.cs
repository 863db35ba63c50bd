/*
 * Prompts the player to pay premium currency to skip the wait until the next session goal. Show
 * loads the post-race or pre-race dialog asset, and Init stores the goal and mode. Each frame,
 * UpdateTimes rewrites the countdown and the skip price, and closes the dialog once the wait
 * reaches zero. Skipping checks the spending requirements, then queues a skip command and closes.
 * Closing a pre-race prompt, for any reason, moves multiplayer to joining an arena.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.unityui;
using com.torvinex.orca.config;

public class SessionRewardSkipPromptDialog : OrcaDialog
{
	public OrcaTextSymbol Header;

	public OrcaTextSymbol SubHeader;

	public OrcaTextSymbol RewardHeader;

	public CurrencySymbol RewardCurrency;

	public OrcaTextSymbol TimeText;

	public OrcaCurrencyButton SkipButton;

	private SessionGoalTemplate goal;

	private bool postRace;

	/// <summary>
	/// Guards OnCloseStart so the arena join is requested once, even though UpdateTimes can call
	/// Close on every frame after the wait ends.
	/// </summary>
	private bool hasStartedClose;

	/// <summary>
	/// Returns null when the dialog asset could not be added, in which case Init does not run.
	/// </summary>
	public static SessionRewardSkipPromptDialog Show(SessionGoalTemplate goal, bool postRace)
	{
		var asset = postRace ? Config.Shared.Settings.UI.sessionGoalSkipPromptDialog : Config.Shared.Settings.UI.sessionGoalPreRaceSkipPromptDialog;
		
		SessionRewardSkipPromptDialog dlg = RootUI.Instance.AddDialogAsset<SessionRewardSkipPromptDialog>(asset);
		
		if (dlg != null)
		{
			dlg.Init(goal, postRace);
		}
		
		return dlg;
	}

	private void Init(SessionGoalTemplate template, bool postRace)
	{
		this.postRace = postRace;
		this.goal = template;

		if (goal != null && RewardCurrency != null)
		{
			RewardCurrency.SetValue(SessionGoalUtils.GetEarnResourceVid(goal));
		}

		UpdateTimes();
	}

	private void UpdateTimes()
	{
		if (Session.HasProfile)
		{
			UserProfile prof = Session.Instance.Profile;
			if (prof != null)
			{
				PlayerSessionGoals progress = prof.SessionGoals;
				if (progress != null)
				{
					TimeSpan timeTilNextGoal = progress.GetTimeUntilNextSessionGoal();

					// A wait of zero or less closes the dialog instead of showing a price.
					if (timeTilNextGoal <= TimeSpan.Zero)
					{
						Close();
						return;
					}

					if (TimeText != null)
					{
						TimeText.text = Lang.Tran("goal-prompt-time", new Dictionary<string,string>() { { "time", DateUtils.CreateFriendlyTimeSpanString(timeTilNextGoal) } }, "Available in [time]");
					}

					if (SkipButton != null)
					{
						com.torvinex.orca.config.Resource cost = GetCostToSkip(timeTilNextGoal);
						bool canAfford = prof.Resources.CanSpend(cost);
						SkipButton.CanAfford = canAfford;
						foreach (var sym in SkipButton.CurrencySymbols)
						{
							sym.SetValue(cost);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the remaining milliseconds through the configured conversion table to get a premium
	/// amount, then wraps that amount as a resource of the premium currency.
	/// </summary>
	private com.torvinex.orca.config.Resource GetCostToSkip(TimeSpan time)
	{
		ResourceConversionLookup[] conversions = Config.Shared.GetEconomyConfig().payToSkipPremiumPrices;
		int premiumAmount = ResourceConversions.ConvertFromMilliseconds(conversions, (long) time.TotalMilliseconds);

		return ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), premiumAmount);
	}
	
	private void Update()
	{
		UpdateTimes();
	}

	public void SkipClicked()
	{
		if (Session.HasProfile)
		{
			UserProfile prof = Session.Instance.Profile;
			if (prof != null)
			{
				PlayerSessionGoals progress = prof.SessionGoals;
				if (progress != null)
				{
					// Reads the server time once, so the price and the command both use the same
					// moment.
					DateTime effTime = ServerTime.Now;
					TimeSpan timeTilNextGoal = progress.GetTimeUntilNextSessionGoal(effTime);
					var cost = GetCostToSkip(timeTilNextGoal);
					RequirementResult requirements = Session.Instance.Requirements.GetRequirementsToSpend(cost, false);

					requirements.Action(
						success =>
						{
							if (success)
							{
								// Tells the command whether the prompt came after a race (1) or
								// before one (0).
								int prizesClaimedBeforePlay = postRace ? 1 : 0;
								var command = new SkipSessionGoalCooldownCommand(prof, goal, prizesClaimedBeforePlay, effTime, cost);
								Session.Instance.Comms.GameService.Queue(command);
								Close();
							}
						});
				}
			}
		}
	}

	public override void OnCloseStart ()
	{
		base.OnCloseStart ();

		// Only the pre-race prompt starts a race on close; the post-race one just closes.
		if (!postRace && !this.hasStartedClose)
		{
			this.hasStartedClose = true;

			// Go to a race if it's a presssure start one
			Session.Instance.Multiplayer.SetState<MultiplayerJoinArenaState>();
		}
	}
}
