using UnityEngine;
using com.torvinex.orca.config;

/// <summary>
/// Converts an amount through a conversion table: the row with the highest "from" that the amount
/// reaches gives the multiplier (the lowest row when it reaches none), and the product is rounded
/// up. For example rows {0 x 0.5, 100 x 0.25} turn 40 into 20 and 200 into 50.
/// </summary>
public static class ResourceConversions
{
    public static int Convert(ResourceConversionLookup[] lookups, int amount)
    {
        if (lookups == null || amount <= 0)
        {
            return 0;
        }

        ResourceConversionLookup lowest = null;
        ResourceConversionLookup best = null;
        foreach (ResourceConversionLookup lookup in lookups)
        {
            if (lookup == null)
            {
                continue;
            }
            if (lowest == null || lookup.from < lowest.from)
            {
                lowest = lookup;
            }
            if (lookup.from <= amount && (best == null || lookup.from > best.from))
            {
                best = lookup;
            }
        }

        ResourceConversionLookup row = best != null ? best : lowest;
        if (row == null)
        {
            return 0;
        }
        return Mathf.CeilToInt(amount * row.multiplier);
    }

    /// <summary>
    /// A time is converted by its whole seconds, a started second counting as one.
    /// </summary>
    public static int ConvertFromMilliseconds(ResourceConversionLookup[] lookups, long milliseconds)
    {
        if (milliseconds <= 0)
        {
            return 0;
        }
        long seconds = (milliseconds + 999) / 1000;
        return Convert(lookups, (int)System.Math.Min(seconds, int.MaxValue));
    }
}
