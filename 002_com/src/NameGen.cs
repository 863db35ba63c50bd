/*
 * Builds a random name from one prefix and one suffix translation. The number of each is counted
 * by probing consecutive ids until the first missing one.
 */
using UnityEngine;
using System;
using com.torvinex.sharedlang;

public static class NameGen
{
    public const string PREFIX_KEY = "namegen-prefix-";
    public const string SUFFIX_KEY = "namegen-suffix-";

    /// <summary>
    /// Created on first use and shared by later calls.
    /// </summary>
    private static System.Random random;

    public static string MakeName(int postfixNumber = -1)
    {
        int maxPrefix = GetMaxPrefix();
        int maxSuff = GetMaxSuffix();

        string prefix = null;
        string suffix = null;

        if (random == null) random = new System.Random();

        if (maxPrefix > 0)
        {
            prefix = Lang.Tran(PREFIX_KEY + random.Next(maxPrefix));
        }

        if (maxSuff > 0)
        {
            suffix = Lang.Tran(SUFFIX_KEY + random.Next(maxSuff));
        }

        // Returns null when either set is empty or either chosen text is empty.
        if (!string.IsNullOrEmpty(prefix) && !string.IsNullOrEmpty(suffix))
        {
            if (postfixNumber >= 0)
            {
                // "D2" pads to at least two digits: 7 becomes "07", while 123 stays "123".
                return prefix + suffix + postfixNumber.ToString("D2");
            }
            return prefix + suffix;
        }

        return null;
    }


    public static int GetMaxPrefix()
    {
        int idx = 0;
        // Counting stops at the first gap, so ids after a missing index are never used. The count
        // is redone on every MakeName call.
        while (Config.LangConfig.GetTranslationById(PREFIX_KEY + idx) != null)
        {
            idx++;
        }
        return idx;
    }

    public static int GetMaxSuffix()
    {
        int idx = 0;
        while (Config.LangConfig.GetTranslationById(SUFFIX_KEY + idx) != null)
        {
            idx++;
        }
        return idx;
    }


}
