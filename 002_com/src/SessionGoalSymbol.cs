/*
 * Builds the session-goal panel: progress stars, goal texts, claim, skip and timer, all from one
 * PlayerSessionGoals. Populate fills everything and stores the goals for later refreshes. The
 * profile's Changed event and Update keep the panel live: while no goal is active, Update
 * recomputes the countdown and skip cost every frame and repopulates once it reaches zero.
 * Populate can also preview a race result by passing the progress from before the race and the
 * finishing position. SkipClicked pays to end the cooldown through the requirements flow and
 * queues a server command. ShowClaimDialog opens the claim dialog.
 */
using com.torvinex.orca.config;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SessionGoalSymbol : MonoBehaviour
{

      /// <summary>
      /// Raised after a skip payment succeeds and the skip command has been queued.
      /// </summary>
      public event Action SuccessfulSkip;

      public SessionGoalItemSymbol[] ProgressStars;

      public OrcaTextSymbol[] BigText;
      public OrcaTextSymbol SmallText;

      public OrcaTextSymbol TimeText;
      public bool useLongTimeText = false;
      public OrcaTextSymbol ProgressInfoText;

      public OrcaButton ClaimButton;
      public OrcaCurrencyButton SkipButton;

      [com.torvinex.unityui.SymbolVariable]
      public bool CanBeClaimedHere = true;

      public GameObject ClaimContainer;
      public GameObject ProgressContainer;
      public GameObject CooldownContainer;

      /// <summary>
      /// Set by Populate; GoalsChanged, Update and the click handlers all work on this instance.
      /// </summary>
      private PlayerSessionGoals sessionGoals;

      private void Start()
      {
            if (Session.HasProfile)
            {
                  // Subscribed in Start and removed in OnDestroy under the same HasProfile check.
                  Session.Instance.Profile.SessionGoals.Changed += GoalsChanged;
            }
      }

      private void OnDestroy()
      {
            if (Session.HasProfile)
            {
                  Session.Instance.Profile.SessionGoals.Changed -= GoalsChanged;
            }
      }

      private void GoalsChanged()
      {
            // Repopulates in live mode with default arguments, so any race preview shown earlier
            // is replaced.
            Populate(sessionGoals);
      }

      public void Populate(PlayerSessionGoals goals, int beforeProgress = -1, int racePosition = -1)
      {
            if (goals == null)
                  return;

            // beforeProgress of -1 means live mode, and only then may a new goal be started.
            if (beforeProgress == -1)
            {
                  goals.StartNewSessionGoalIfPossible();
            }

            sessionGoals = goals;

            int currentProgress = beforeProgress;

            if (currentProgress == -1)
            {
                  currentProgress = goals.GetSessionGoalProgress();
            }
            else
            {
                  // Preview mode adds the score for the race position to the pre-race progress.
                  // For example, 2 plus 1 for the position gives 3, so stars 0 to 2 show ACTIVE.
                  currentProgress += goals.GetScoreAddForRacePosition(racePosition);
            }

            if (ProgressStars != null)
            {
                  bool isOnCooldown = goals.IsSessionGoalOnCooldown();

                  for (int i = 0; i < ProgressStars.Length; i++)
                  {
                        if (ProgressStars[i] == null)
                              continue;

                        // Cooldown overrides progress: every star shows COOLDOWN regardless of
                        // currentProgress.
                        if(isOnCooldown)
                        {
                              ProgressStars[i].CurrentState = SessionGoalItemSymbol.State.COOLDOWN;
                        }
                        else if (i < currentProgress)
                        {
                              ProgressStars[i].CurrentState = SessionGoalItemSymbol.State.ACTIVE;
                        }
                        else
                        {
                              ProgressStars[i].CurrentState = SessionGoalItemSymbol.State.INACTIVE;
                        }
                  }

                  if (ProgressInfoText != null)
                  {
                        // The key is built from the progress number, for example
                        // "session-goal-progress-3"; without a translation the text is blanked.
                        string keyToUse = "session-goal-progress-" + currentProgress;
                        if (Lang.HasTran(keyToUse))
                        {
                              ProgressInfoText.text = Lang.Tran(keyToUse).ToUpper();
                        }
                        else
                        {
                              ProgressInfoText.text = string.Empty;
                        }

                  }
            }

            SessionGoalTemplate currentGoal = goals.GetCurrentSessionGoal();
            SessionGoalTemplate nextGoal = goals.GetPotentialNextSessionGoal();

            DateTime now = ServerTime.Now;
            // Time until the next goal becomes available, measured from server time; it feeds the
            // small text and UpdateTimes.
            TimeSpan toActiveTime = goals.GetTimeUntilNextSessionGoal(now);

            if (CooldownContainer != null)
                  CooldownContainer.SetActive(goals.IsSessionGoalOnCooldown());

            if (ClaimContainer != null)
            {
                  // Claim and progress containers both use currentProgress, so a preview that
                  // completes the goal shows the claim container.
                  ClaimContainer.SetActive(goals.CanCompleteCurrentGoal(currentProgress));
            }

            if (ProgressContainer != null)
            {
                  ProgressContainer.SetActive(goals.IsSessionGoalActive() && !goals.CanCompleteCurrentGoal(currentProgress));
            }

            if(BigText != null)
            {
                  // The current goal takes priority over the next one; with neither, the big texts
                  // keep their previous content.
                  if(currentGoal != null)
                  {
                        foreach (var bigText in BigText)
                        {
                              bigText.text = SessionGoalUtils.GetGoalText(currentGoal);
                        }
                  }
                  else if(nextGoal != null)
                  {
                        foreach (var bigText in BigText)
                        {
                              bigText.text = SessionGoalUtils.GetGoalText(nextGoal);
                        }
                  }
            }

            if(SmallText != null)
            {
                  // The order here is completable, then current goal earn text, then the countdown
                  // to the next goal.
                  if(goals.CanCompleteCurrentGoal(currentProgress))
                  {
                        SmallText.text = Lang.Tran("claim-after-race", "Claim After Race");
                  }
                  else if(currentGoal != null)
                  {
                        SmallText.text = SessionGoalUtils.GetEarnText(currentGoal);
                  }
                  else
                  {
                        SmallText.text = Lang.Tran("session-goal-time", new System.Collections.Generic.Dictionary<string, string>() { { "time", DateUtils.CreateFriendlyTimeSpanString(toActiveTime, string.Empty, false) } }, "Available in [time]");
                  }
            }

            if(ClaimButton != null)
            {
                  ClaimButton.gameObject.SetActive(true);
                  // Hidden when no goal is active or claiming is not allowed on this panel, and
                  // shown greyed as waiting during a race preview.
                  if(!sessionGoals.IsSessionGoalActive() || !CanBeClaimedHere)
                  {
                        ClaimButton.gameObject.SetActive(false);
                  }
                  else if(beforeProgress != -1)
                  {
                        ClaimButton.interactable = false;
                        ClaimButton.text = Lang.Tran("claim-goal-wait", "Waiting");
                  }
                  else if(goals.CanCompleteCurrentGoal(-1))
                  {
                        ClaimButton.interactable = true;
                        ClaimButton.text = Lang.Tran("claim-goal-rwd", "Claim Reward");
                  }
                  else
                  {
                        ClaimButton.interactable = false;
                        ClaimButton.text = Lang.Tran("claim-goal-rwd-no", "Not Complete");
                  }
            }

            // andPopulate is false here so UpdateTimes cannot call Populate back.
            UpdateTimes(toActiveTime, false);
      }

      private void UpdateTimes(TimeSpan time, bool andPopulate)
      {
            // At zero or less with andPopulate set, the whole panel is rebuilt and the rest is
            // skipped. Without it the skip button keeps its previous state while the timer text
            // still updates.
            if (time <= TimeSpan.Zero)
            {
                  if(andPopulate)
                  {
                        Populate(sessionGoals);
                        return;
                  }
            }

            if (SkipButton != null)
            {
                  // Skipping is offered only during the cooldown and only where claiming is
                  // allowed.
                  if (sessionGoals.IsSessionGoalActive() || !CanBeClaimedHere)
                  {
                        SkipButton.gameObject.SetActive(false);
                  }
                  else if (time > TimeSpan.Zero)
                  {
                        SkipButton.gameObject.SetActive(true);
                        // The cost is recomputed on each call, so from Update it falls as the
                        // remaining time shrinks.
                        Resource cost = GetCostToSkip(time);
                        bool canAfford = Session.Instance.Profile.Resources.CanSpend(cost);
                        SkipButton.CanAfford = canAfford;

                        foreach(var i in SkipButton.CurrencySymbols)
                        {
                              if(i != null)
                              {
                                    i.SetValue(cost);
                              }
                        }
                        SkipButton.text = Lang.Tran("skip-cooldown", "Skip");
                  }
            }

            
            if (TimeText != null)
            {
                  // The timer shows only while no goal is active; useLongTimeText wraps the time
                  // in a translated sentence.
                  if(sessionGoals.IsSessionGoalActive())
                  {
                        TimeText.gameObject.SetActive(false);
                  }
                  else
                  {
                        TimeText.gameObject.SetActive(true);
                        string formattedTime = DateUtils.CreateFriendlyTimeSpanString(time, string.Empty, false);
                        if (useLongTimeText)
                        {
                              TimeText.text = Lang.Tran("session-goal-time-left", new System.Collections.Generic.Dictionary<string, string>() { { "time", formattedTime } });
                        }
                        else
                        {
                              TimeText.text = formattedTime;
                        }
                              
                  }
            }
                  

      }

      void Update()
      {
            // Polls every frame only while Populate has run and no goal is active.
            if (sessionGoals != null && !sessionGoals.IsSessionGoalActive())
            {
                  UpdateTimes(sessionGoals.GetTimeUntilNextSessionGoal(), true);
            }
      }

      public void OnClaimClicked()
      {
            ShowClaimDialog(sessionGoals);
      }

      private Resource GetCostToSkip(TimeSpan time)
      {
            // The remaining milliseconds go through the economy config's conversion table into an
            // amount of premium currency. For example, 90 seconds is passed as 90000.
            ResourceConversionLookup[] conversions = Config.Shared.GetEconomyConfig().payToSkipPremiumPrices;

            int amount = ResourceConversions.ConvertFromMilliseconds(conversions, (long)time.TotalMilliseconds);

            return ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), amount);
      }

      public void SkipClicked(bool closeAllDialogsOnSuccess = false)
      {
            // Captured once so the cost and the queued command refer to the same instant.
            DateTime effTime = ServerTime.Now;
            TimeSpan time = sessionGoals.GetTimeUntilNextSessionGoal(effTime);
            Resource cost = GetCostToSkip(time);

            RequirementResult rr = Session.Instance.Requirements.GetRequirementsToSpend(cost);

            // The callback runs after the spend requirement is resolved; a false result leaves
            // everything unchanged.
            rr.Action((success) =>
            {
                  if (success)
                  {
                        Session.Instance.Multiplayer.SetState<MultiplayerInactiveState>();

                        SkipSessionGoalCooldownCommand c = new SkipSessionGoalCooldownCommand(Session.Instance.Profile, sessionGoals.GetPotentialNextSessionGoal(), 0, effTime, cost);

                        Session.Instance.Comms.GameService.Queue(c);

                        if (SkipButton != null)
                        {
                              SkipButton.gameObject.SetActive(false);
                              // The panel refreshes here only when a SkipButton is assigned.
                              Populate(sessionGoals);
                        }

                        if (SuccessfulSkip != null)
                              SuccessfulSkip();
                  }
            });
      }

      /// <summary>
      /// Returns the shown dialog. When none is shown, it tries to complete the goal directly and
      /// returns null.
      /// </summary>
      public static PlayerSessionGoalClaimDialog ShowClaimDialog(PlayerSessionGoals sessionGoals, System.Action raceAction = null)
      {
            Session.Instance.Multiplayer.SetState<MultiplayerInactiveState>();
            var dialog = PlayerSessionGoalClaimDialog.Show(sessionGoals.GetCurrentSessionGoal(), raceAction);

            if (dialog != null)
                  return dialog;

            if (sessionGoals != null)
            {
                  sessionGoals.CompleteSessionGoalIfPossible();
            }
            return null;
      }
}
