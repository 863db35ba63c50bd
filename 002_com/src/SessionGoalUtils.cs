using System.Collections.Generic;
using com.torvinex.orca.config;

/// <summary>
/// Texts and rewards of a session goal. A goal pays premium, soft currency and xp; the texts and
/// symbols name the first of these that it pays, in that order.
/// </summary>
public static class SessionGoalUtils
{
    /// <summary>
    /// What the goal asks for, e.g. "Finish on the podium 3 times".
    /// </summary>
    public static string GetGoalText(SessionGoalTemplate goal)
    {
        var replacements = new Dictionary<string, string> { { "count", StringUtils.AddCommasToInt(goal.goalAmount) } };
        if (goal.goalType == SessionGoalType.Win)
        {
            return Lang.Tran("session-goal-win", replacements, "Win [count] races");
        }
        return Lang.Tran("session-goal-podium", replacements, "Finish on the podium [count] times");
    }

    /// <summary>
    /// What completing the goal pays, e.g. "Earn 50 Gems".
    /// </summary>
    public static string GetEarnText(SessionGoalTemplate goal)
    {
        Resource earn = GetEarnResource(goal);
        ResourceTemplate template = ResourceUtils.GetResourceTemplate(earn.type);
        return Lang.Tran("session-goal-earn", new Dictionary<string, string>
        {
            { "amount", StringUtils.AddCommasToInt(earn.amount) },
            { "currency", template == null ? string.Empty : Lang.Tran(template.name) }
        }, "Earn [amount] [currency]");
    }

    public static Resource GetEarnResource(SessionGoalTemplate goal)
    {
        return PickResource(goal.premium, goal.softCurrency, goal.xp);
    }

    /// <summary>
    /// What completing the goal pays when the player watches the video.
    /// </summary>
    public static Resource GetEarnResourceVid(SessionGoalTemplate goal)
    {
        return PickResource(goal.videoPremium, goal.videoSoftCurrency, goal.videoXp);
    }

    /// <summary>
    /// The progress that a finish in racePosition adds to the goal: one for a podium place on a
    /// podium goal, one for a win on a win goal, otherwise none (as
    /// PlayerSessionGoals.UpdateSessionGoalFromRaceResult counts it).
    /// </summary>
    public static int GetScoreForRacePosition(SessionGoalTemplate goal, int racePosition)
    {
        if (goal == null || racePosition < 1)
        {
            return 0;
        }
        if (goal.goalType == SessionGoalType.Podium)
        {
            return PlayerSessionGoals.PositionConsideredPodium(racePosition) ? 1 : 0;
        }
        if (goal.goalType == SessionGoalType.Win)
        {
            return racePosition == 1 ? 1 : 0;
        }
        return 0;
    }

    static Resource PickResource(int premium, int soft, int xp)
    {
        CurrencyConfig currencies = Config.Shared.Settings.Currencies;
        if (premium > 0)
        {
            return ResourceUtils.Create(currencies.premium_id, premium);
        }
        if (soft > 0)
        {
            return ResourceUtils.Create(currencies.soft_id, soft);
        }
        return ResourceUtils.Create(currencies.xp_id, xp);
    }
}
