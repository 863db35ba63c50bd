using System;
using UnityEngine;
using com.torvinex.orca.config;

/// <summary>
/// Claims the reward of a completed session goal, the regular one or, after a fully watched
/// video, the video one. A claim closes the dialog and then runs the race action, if any.
/// </summary>
public class PlayerSessionGoalClaimDialog : OrcaDialog
{
	public OrcaTextSymbol GoalText;
	public CurrencySymbol Reward;
	public CurrencySymbol VideoReward;
	/// <summary>
	/// Shown only while a video ad is ready to play.
	/// </summary>
	public GameObject VideoButton;

	private Action raceAction;
	private bool claimed;

	/// <summary>
	/// Returns null when there is no goal or the dialog's view can't be loaded.
	/// </summary>
	public static PlayerSessionGoalClaimDialog Show(SessionGoalTemplate goal, Action raceAction)
	{
		if (goal == null)
		{
			return null;
		}
		PlayerSessionGoalClaimDialog dialog = RootUI.Instance.AddDialogAsset<PlayerSessionGoalClaimDialog>(Config.Shared.Settings.UI.claimSessionGoalDialog);
		if (dialog != null)
		{
			dialog.Init(goal, raceAction);
		}
		return dialog;
	}

	private void Init(SessionGoalTemplate goal, Action raceAction)
	{
		this.raceAction = raceAction;

		if (GoalText != null)
		{
			GoalText.text = SessionGoalUtils.GetGoalText(goal);
		}
		if (Reward != null)
		{
			Reward.SetValue(SessionGoalUtils.GetEarnResource(goal));
		}
		if (VideoReward != null)
		{
			VideoReward.SetValue(SessionGoalUtils.GetEarnResourceVid(goal));
		}
		GameObjectUtils.SetActiveIfExists(VideoButton, OrcaAds.IsAdAvailble());
	}

	/// <summary>
	/// The claim button's handler.
	/// </summary>
	public void ClaimClicked()
	{
		Claim(false);
	}

	/// <summary>
	/// The video button's handler: the video reward is claimed only once the video has been
	/// watched to the end.
	/// </summary>
	public void ClaimWithVideoClicked()
	{
		OrcaAds.Finished -= OnVideoFinished;
		OrcaAds.Finished += OnVideoFinished;
		OrcaAds.Show();
	}

	private void OnVideoFinished()
	{
		OrcaAds.Finished -= OnVideoFinished;
		Claim(true);
	}

	private void Claim(bool watchedVideo)
	{
		if (claimed || !Session.HasProfile)
		{
			return;
		}
		claimed = Session.Instance.Profile.SessionGoals.CompleteSessionGoalIfPossible(watchedVideo);
		Close();
	}

	public override void OnCloseComplete()
	{
		base.OnCloseComplete();
		OrcaAds.Finished -= OnVideoFinished;
		if (claimed && raceAction != null)
		{
			raceAction();
		}
	}
}
