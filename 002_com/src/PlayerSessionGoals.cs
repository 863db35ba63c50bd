/*
 * Runs a repeating per-arena session goal. At most one goal is active, its progress counts
 * qualifying race finishes, and completing it pays rewards and starts a cooldown before the next
 * goal. The start and complete requests only queue server commands; the state itself changes in
 * DoStartSessionGoal and DoCompleteSessionGoal, which also fire Changed. The state is the active
 * goal, its progress and the cooldown end time, all saved to and loaded from the profile transfer
 * object. The goal offered next is read from the current arena.
 */
using UnityEngine;
using System.Collections;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using System;

public class PlayerSessionGoals : PlayerComponent
{
    /// <summary>
    /// Null when no goal is active; most queries test this first.
    /// </summary>
    SessionGoalTemplate currentGoal;
    /// <summary>
    /// A new goal can start only once server time passes this; DoStartSessionGoal resets it to
    /// DateTime.MinValue.
    /// </summary>
    DateTime cooldownEndTime;
    int currentGoalProgress;
    /// <summary>
    /// Backing delegate for the Changed event, fired through TriggerChanged.
    /// </summary>
    Action changed;

    public event Action Changed
    {
        add { changed += value; }
        remove { changed -= value; }
    }
    public override void PopulateFromTO(UserProfileTO dataTo)
    {
        base.PopulateFromTO(dataTo);
        // dataTo must be non-null. When sessionGoals is null, the fields keep their current
        // values.
        if (dataTo.sessionGoals != null)
        {
            cooldownEndTime = dataTo.sessionGoals.sessionGoalCooldownEndTime;
            currentGoalProgress = dataTo.sessionGoals.sessionGoalProgress;
            currentGoal = Config.Shared.GetSessionGoalById(dataTo.sessionGoals.sessionGoalId);
        }
    }
    public override void PopulateToTO(UserProfileTO dataTo)
    {
        base.PopulateToTO(dataTo);
        dataTo.sessionGoals = new UserSessionGoalDataTO();
        // With no goal, sessionGoalId keeps the new object's default, while cooldown and progress
        // are always written.
        if (currentGoal != null)
        {
            dataTo.sessionGoals.sessionGoalId = currentGoal.id;
        }
        dataTo.sessionGoals.sessionGoalCooldownEndTime = cooldownEndTime;
        dataTo.sessionGoals.sessionGoalProgress = currentGoalProgress;
    }
    public bool IsSessionGoalActive()
    {
        return currentGoal != null;
    }
    /// <summary>
    /// Unlike disabled, being on cooldown requires that the current arena offers a goal.
    /// </summary>
    public bool IsSessionGoalOnCooldown()
    {
        // we don't have a current goal, but we can potentially get one from the arena - and we're actually on cooldown
        return currentGoal == null && GetPotentialNextSessionGoal() != null && cooldownEndTime > ServerTime.Now;
    }
    /// <summary>
    /// True when no goal is active and the current arena offers none, even while a cooldown is
    /// running.
    /// </summary>
    public bool AreSessionGoalsDisabled()
    {
        return currentGoal == null && GetPotentialNextSessionGoal() == null;
    }
    public int GetSessionGoalTarget()
    {
        if(currentGoal != null)
        {
            return currentGoal.goalAmount;
        }
        return 0;
    }
    public int GetSessionGoalProgress()
    {
        return currentGoalProgress;
    }
    // Completes current goal and starts cooldown, which ends at time completionTime + cooldown time
    // try calling this at every arena entry
    public bool CompleteSessionGoalIfPossible(bool watchedVideo = false)
    {
        // Progress above the target also qualifies. Nothing changes locally until
        // DoCompleteSessionGoal runs.
        if (currentGoal != null && currentGoalProgress >= currentGoal.goalAmount)
        {
            Session.Instance.Comms.GameService.Queue(new CompleteSessionGoalCommand(Profile, currentGoal, watchedVideo));
            return true;
        }
        return false;
    }
    /// <summary>
    /// Example: completion at 12:00 with a 30-minute cooldown sets the end to 12:30. watchedVideo
    /// picks the video reward amounts instead of the regular ones.
    /// </summary>
    public void DoCompleteSessionGoal(SessionGoalTemplate goal, DateTime completionTime, bool watchedVideo)
    {
        if (watchedVideo)
        {
            Profile.Resources.AddPremium(goal.videoPremium);
            Profile.Resources.AddSoft(goal.videoSoftCurrency);
            Profile.Resources.AddXp(goal.videoXp);
        }
        else
        {
            Profile.Resources.AddPremium(goal.premium);
            Profile.Resources.AddSoft(goal.softCurrency);
            Profile.Resources.AddXp(goal.xp);
        }
        // The cooldown counts from the given completion time, not from the local clock.
        cooldownEndTime = completionTime + goal.cooldown;

        currentGoal = null;
        currentGoalProgress = 0;
        TriggerChanged();
    }
    // Starts new goal depending on the current arena entered (this gets the goal defined in arena itself)
    // try calling this at every arena entry
    public bool StartNewSessionGoalIfPossible()
    {

        // Needs no active goal and an elapsed cooldown; the comparison is strict, so at exactly
        // the end time nothing starts.
        if (!IsSessionGoalActive() && ServerTime.Now > cooldownEndTime)
        {
            var arena = Profile.Arena.GetCurrentArena();
            if (arena != null && arena.sessionGoal != null)
            {
                Session.Instance.Comms.GameService.Queue(new StartSessionGoalCommand(Profile, arena.sessionGoal));
                return true;
            }
        }
        return false;
    }
    
    public void DoStartSessionGoal(SessionGoalTemplate goal, int startProgress = 0)
    {
        currentGoal = goal;
        currentGoalProgress = startProgress;
        // While a goal runs, GetTimeUntilNextSessionGoal therefore returns a large negative span.
        cooldownEndTime = DateTime.MinValue;
        TriggerChanged();
    }

    public TimeSpan GetTimeUntilNextSessionGoal()
    {
        return GetTimeUntilNextSessionGoal(ServerTime.Now);
    }

    /// <summary>
    /// A negative result means the cooldown has already ended.
    /// </summary>
    public TimeSpan GetTimeUntilNextSessionGoal(DateTime now)
    {
        return cooldownEndTime - now;
    }
    public void UpdateSessionGoalFromRaceResult(int finishPosition)
    {
        if (currentGoal != null)
        {

            // Podium goals count any position up to the configured threshold, win goals only first
            // place; other goal types are not advanced here.
            if (currentGoal.goalType == SessionGoalType.Podium)
            {
                if (PositionConsideredPodium(finishPosition))
                {
                    currentGoalProgress++;
                    TriggerChanged();
                }
            }
            else if (currentGoal.goalType == SessionGoalType.Win && finishPosition == 1)
            {
                currentGoalProgress++;
                TriggerChanged();
            }

        }

    }
    /// <summary>
    /// Example: with a threshold of 3, positions 1 to 3 count and 4 does not.
    /// </summary>
    public static bool PositionConsideredPodium(int finishPosition)
    {
        return finishPosition <= Config.Shared.Settings.Gameplay.sessionGoalPositionConsideredPodium;
    }
    public SessionGoalTemplate GetCurrentSessionGoal()
    {
        return currentGoal;
    }
    public SessionGoalTemplate GetPotentialNextSessionGoal()
    {
        var arena = Profile.Arena.GetCurrentArena();
        if (arena != null)
        {
            return arena.sessionGoal;
        }
        return null;
    }
    /// <summary>
    /// -1 means use the stored progress; any other value is tested against the target instead, so
    /// target 5 with an override of 5 returns true.
    /// </summary>
    public bool CanCompleteCurrentGoal(int overrideProgress = -1)
    {
        if(overrideProgress != -1)
        {
            return currentGoal != null && !(overrideProgress < currentGoal.goalAmount);
        }
        return currentGoal != null && !(currentGoalProgress < currentGoal.goalAmount);
    }
    /// <summary>
    /// Zero without an active goal; otherwise the scoring is delegated to SessionGoalUtils.
    /// </summary>
    public int GetScoreAddForRacePosition(int finishPosition)
    {
        if (currentGoal == null) return 0;

        return SessionGoalUtils.GetScoreForRacePosition(currentGoal, finishPosition);
    }
    /// <summary>
    /// Null-checked because Changed may have no subscribers.
    /// </summary>
    void TriggerChanged()
    {
        if (changed != null)
        {
            changed();
        }
    }
}
