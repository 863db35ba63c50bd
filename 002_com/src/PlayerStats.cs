/*
 * Keeps running per-player totals keyed by StatId and turns them into a transfer object tagged
 * with the profile's Clide. Values are stored as doubles, and a missing stat reads as the caller's
 * default.
 */
using System.Collections.Generic;
using com.torvinex.orca.model;

/// <summary>
/// A class for storing a players complete stats record
/// </summary>
public class PlayerStats
{
    private readonly PlayerProfile profile;

    private Dictionary<int, double> stats = new Dictionary<int, double>();
    
    public PlayerStats(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public string Clide
    {
        get
        {
            return profile.Clide;
        }
    }

    public double Value(StatId stat, double defaultValue)
    {
        double value = 0;
        // Keys are the int value of StatId, matching the ids written by AsTO.
        if (stats.TryGetValue((int) stat, out value))
        {
            return value;
        }

        return defaultValue;
    }

    public void Incr(StatId stat, double amount)
    {
        // A missing stat counts as 0, so Incr(stat, 2.5) followed by Incr(stat, 1) stores 3.5.
        stats[(int)stat] = Value(stat, 0) + amount;
    }

    public PlayerStatsTO AsTO()
    {
        PlayerStatsTO to = new PlayerStatsTO();
        to.clide = Clide;

        // Starts empty and grows by one element per stored stat, in dictionary enumeration order.
        to.stats = new StatTO[0];
        foreach (var stat in stats)
        {
            ArrayUtils.AddToArray(ref to.stats, new StatTO { id = stat.Key, value = stat.Value });
        }
        return to;
    }
}
