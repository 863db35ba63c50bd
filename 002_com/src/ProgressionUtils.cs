/*
 * Arena and kart progression rules. Each arena or kart has a requirement value: an honor threshold
 * when HonorBasedProgression is on, otherwise a garage level threshold. For karts under MapMeta,
 * it is the id of the map node whose bonus reward is that kart. Current-arena lookups walk the
 * arenas in ascending requirement order and keep the last one met. Next-arena lookups scan the
 * database for the smallest requirement not yet reached. The flags are read on every call, so
 * toggling them changes every result.
 */
using com.torvinex.orca.config;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ProgressionUtils
{

    #region ArenaStuff
    /// <summary>
    /// Positions 1 to 6 map to their reward fields; any other position, including 0, yields null.
    /// </summary>
    public static ArenaRaceRewardTemplate GetRewardForPosition(this ArenaTemplate arena, int position)
    {
        switch (position)
        {
            case 1:
                return arena.p1Reward;
            case 2:
                return arena.p2Reward;
            case 3:
                return arena.p3Reward;
            case 4:
                return arena.p4Reward;
            case 5:
                return arena.p5Reward;
            case 6:
                return arena.p6Reward;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the arena with the smallest requirement strictly above this one's, or null if none
    /// is higher. It reads the passed config, not Config.Shared. Example: requirements 0, 100, 250
    /// starting from the 100 arena give 250. On a tie, the first in database order is kept.
    /// </summary>
    public static ArenaTemplate GetNextArena(this ArenaTemplate arena, GameConfig config)
    {
        ArenaTemplate[] arenaDb = config.ArenaDatabase;

		ArenaTemplate closestArena = null;
        foreach (ArenaTemplate possibleArena in arenaDb)
        {
			if (GetRequirementValue(possibleArena) > GetRequirementValue(arena))
			{
				if ((closestArena == null) || GetRequirementValue(closestArena) > GetRequirementValue(possibleArena))
				{
					closestArena = possibleArena;
				}
			}
        }
        return closestArena;
    }

    /// <summary>
    /// Returns the lowest-requirement arena the profile does not yet meet. Null for a null profile,
    /// or when every arena is met.
    /// </summary>
    public static ArenaTemplate GetNextArena(PlayerProfile profile)
    {
        if (profile != null)
        {
            ArenaTemplate closestArena = null;
            foreach (ArenaTemplate possibleArena in Config.Shared.ArenaDatabase)
            {
                if (!possibleArena.MeetsRequirement(profile))
                {
                    if (closestArena == null || possibleArena.GetRequirementValue() < closestArena.GetRequirementValue())
                    {
                        closestArena = possibleArena;
                    }
                }
            }
            return closestArena;
        }
        return null;
    }

    /// <summary>
    /// Because the list is ascending, the last arena met is the highest one reached; null if none
    /// is met. Example: requirements 0, 100, 250 with honor 180 give the 100 arena.
    /// </summary>
    public static ArenaTemplate GetCurrentArena(UserProfile profile)
    {
        ArenaTemplate currentArena = null;
        foreach (ArenaTemplate arena in GetSortedArenasLowestFirst())
        {
            if (arena.MeetsRequirement(profile))
            {
                currentArena = arena;
            }
        }
        return currentArena;
    }

    /// <summary>
    /// Same walk as GetCurrentArena, but compares a raw level with GetRequirementValue. A level
    /// below every requirement gives null.
    /// </summary>
    public static ArenaTemplate GetCurentArenaFromArenaLevel(int currentArenaLevel)
    {
        ArenaTemplate currentArena = null;
        foreach (ArenaTemplate arena in GetSortedArenasLowestFirst())
        {
            if (currentArenaLevel >= arena.GetRequirementValue())
            {
                currentArena = arena;
            }
        }
        return currentArena;
    }

    /// <summary>
    /// Smallest requirement strictly above the level. The &lt;= lets a later arena with an equal
    /// requirement replace an earlier one.
    /// </summary>
    public static ArenaTemplate GetNextArenaFromCurrentArenaLevel(int currentArenaLevel)
    {
        ArenaTemplate closestArena = null;
        foreach (ArenaTemplate arena in Config.Shared.ArenaDatabase)
        {
            if (arena.GetRequirementValue() > currentArenaLevel)
            {
                if (closestArena == null || arena.GetRequirementValue() <= closestArena.GetRequirementValue())
                {
                    closestArena = arena;
                }
            }
        }
        return closestArena;
    }


    /// <summary>
    /// Inclusive version: an arena whose requirement equals the level is returned itself. Example:
    /// requirements 0, 100, 250 give the 100 arena for level 100 and the 250 arena for level 101.
    /// </summary>
    public static ArenaTemplate GetFullyUnlockedOrNextArenaFromCurrentArenaLevel(int currentArenaLevel)
    {
        ArenaTemplate closestArena = null;
        foreach (ArenaTemplate arena in Config.Shared.ArenaDatabase)
        {
            if (arena.GetRequirementValue() >= currentArenaLevel)
            {
                if (closestArena == null || arena.GetRequirementValue() < closestArena.GetRequirementValue())
                {
                    closestArena = arena;
                }
            }
        }
        return closestArena;
    }

    /// <summary>
    /// The subtraction comparator orders by requirement, descending here. List.Sort is not stable,
    /// so arenas with equal requirements may come back in any order.
    /// </summary>
    public static List<ArenaTemplate> GetSortedArenasHighestFirst()
    {
        List<ArenaTemplate> result = Config.Shared.ArenaDatabase.ToList();
        result.Sort((a, b) =>
            {
                return (b.GetRequirementValue() - a.GetRequirementValue());
            });
        return result;
    }

    /// <summary>
    /// Ascending order. The current-arena lookups rely on it so that their last match is the
    /// highest one.
    /// </summary>
    public static List<ArenaTemplate> GetSortedArenasLowestFirst()
    {
        List<ArenaTemplate> result = Config.Shared.ArenaDatabase.ToList();
        result.Sort((a, b) =>
            {
                return (a.GetRequirementValue() - b.GetRequirementValue());
            });
        return result;
    }

    /// <summary>
    /// Returns a 0 to 1 fill from the previous requirement (the highest one below this arena, or 0)
    /// up to this arena's. Example: previous 100, this 250 and progress 175 give 75/150 = 0.5.
    /// Progress below 100 gives 0. A null arena reads as full.
    /// </summary>
    public static float GetArenaProgressFill(this ArenaTemplate arena, float progress)
    {
        if (arena != null)
        {
            int previous = 0;
            foreach (ArenaTemplate possibleArena in Config.Shared.ArenaDatabase)
            {
                if (possibleArena.GetRequirementValue() < arena.GetRequirementValue())
                {
                    if (previous < possibleArena.GetRequirementValue())
                    {
                        previous = possibleArena.GetRequirementValue();
                    }
                }
            }

            float pProgress = progress - previous;
            if (pProgress < 0f) return 0f;
            float myLimit = arena.GetRequirementValue() - previous;
            // When the span is 0 (no lower arena and a requirement of 0), any non-negative
            // progress returns 1 before the division is reached.
            if (pProgress >= myLimit) return 1f;
            else return (pProgress / myLimit);
        }
        return 1f;
    }

    /// <summary>
    /// Compares honor or garage level with the arena's matching threshold, depending on the flag. A
    /// null profile never meets it.
    /// </summary>
    public static bool MeetsRequirement(this ArenaTemplate arena, PlayerProfile profile)
    {
        if (profile != null)
        {
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
            {
                return profile.Resources.GetHonor() >= arena.honorLevelRequired;
            }
            else
            {
                return profile.GarageLevel.GetGarageLevel() >= arena.garageLevelRequired;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan as GetNextArena(PlayerProfile), but with a raw value and no null case.
    /// </summary>
    public static ArenaTemplate GetNextArena(int value)
    {
        ArenaTemplate closestArena = null;
        foreach (ArenaTemplate possibleArena in Config.Shared.ArenaDatabase)
        {
            if (!possibleArena.MeetsRequirement(value))
            {
                if (closestArena == null || possibleArena.GetRequirementValue() < closestArena.GetRequirementValue())
                {
                    closestArena = possibleArena;
                }
            }
        }
        return closestArena;
    }

    public static ArenaTemplate GetCurrentArena(int value)
    {
        ArenaTemplate currentArena = null;
        foreach (ArenaTemplate arena in GetSortedArenasLowestFirst())
        {
            if (arena.MeetsRequirement(value))
            {
                currentArena = arena;
            }
        }
        return currentArena;
    }

    /// <summary>
    /// The value is read as honor or garage level according to the flag, so callers must pass the
    /// matching quantity.
    /// </summary>
    public static bool MeetsRequirement(this ArenaTemplate arena, int value)
    {
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
        {
            return value >= arena.honorLevelRequired;
        }
        else
        {
            return value >= arena.garageLevelRequired;
        }
    }

    /// <summary>
    /// A null arena reads as 0, so it compares as the lowest requirement.
    /// </summary>
    public static int GetRequirementValue(this ArenaTemplate arena)
    {
        if (arena != null)
        {
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
            {
                return arena.honorLevelRequired;
            }
            else
            {
                return arena.garageLevelRequired;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the player's honor or garage level, on the same scale that GetRequirementValue
    /// reports, so the two can be compared. A null profile gives 0.
    /// </summary>
    public static int GetRequirementProgress(this ArenaTemplate arena, PlayerProfile profile)
    {
        if (profile != null)
        {
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
            {
                return profile.Resources.GetHonor();
            }
            else
            {
                return profile.GarageLevel.GetGarageLevel();
            }
        }
        return 0;
    }
    #endregion

    #region KartUnlocking
    /// <summary>
    /// While MapMeta is on, this check returns false for every kart, whatever the profile holds.
    /// Otherwise it uses the same honor or garage rule as arenas.
    /// </summary>
    public static bool MeetsRequirement(this KartTemplate kart, PlayerProfile profile)
    {
        if (profile != null)
        {
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta))
            {
                return false;
            }
            else if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
            {
                return profile.Resources.GetHonor() >= kart.honorLevelRequired;
            }
            else
            {
                return profile.GarageLevel.GetGarageLevel() >= kart.garageLevelRequired;
            }
        }
        return false;
    }

    /// <summary>
    /// Under MapMeta, returns the id of the first map node whose bonus reward is this exact kart
    /// reference, cast to int, or -1 if none. Otherwise returns the honor or garage threshold, and
    /// 0 for a null kart.
    /// </summary>
    public static int GetRequirementValue(this KartTemplate kart)
    {
        if (kart != null)
        {
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta))
            {
                foreach (MapNodeTemplate node in Config.Shared.MapNodes)
                {
                    if (node.bonusReward != null && node.bonusReward.kart == kart)
                    {
                        return (int)node.id;
                    }
                }
                return -1;
            }
            else if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
            {
                return kart.honorLevelRequired;
            }
            else
            {
                return kart.garageLevelRequired;
            }
        }
        return 0;
    }
    #endregion
}
