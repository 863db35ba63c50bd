/*
 * Gives every weapon and buff id a compact integer index and converts ids in both directions, so
 * checkpoints can carry ids as ints. An index is the id's position in its config database after an
 * ordinal sort, so peers with the same database contents agree on the numbering. Both directions
 * share lazily built static tables.
 */
using UnityEngine;
using com.torvinex.orca.config;
using System.Linq;
using System.Collections.Generic;

public class KartCheckpointUtils
{
    /// <summary>
    /// Built together with intToWeaponId; only this table is checked for null to decide whether to
    /// build.
    /// </summary>
    private static Dictionary<string, int> weaponIdToInt = null;
    private static Dictionary<int, string> intToWeaponId = null;

    private static Dictionary<string, int> buffIdToInt = null;
    private static Dictionary<int, string> intToBuffId = null;

    public static int CastWeaponIdToInt(string weaponId)
    {
        // Null or empty maps to -1, which GetWeaponIdFromInt turns back into string.Empty.
        if(string.IsNullOrEmpty(weaponId))
        {
            return -1;
        }

        EnsureInit();
        
        // The indexer throws KeyNotFoundException for an id missing from the weapon database
        // instead of returning a sentinel.
        return weaponIdToInt[weaponId];
    }

    public static string GetWeaponIdFromInt(int intId)
    {
        if(intId < 0)
        {
            return string.Empty;
        }

        EnsureInit();

        string weaponId;
        if(!intToWeaponId.TryGetValue(intId, out weaponId))
        {
            return string.Empty;
        }
        return weaponId;
    }


    public static int CastBuffIdToInt(string buffId)
    {
        if(string.IsNullOrEmpty(buffId))
        {
            return -1;
        }

        EnsureInit();

        return buffIdToInt[buffId];
    }

    public static string GetBuffIdFromInt(int intId)
    {
        if(intId < 0)
        {
            return string.Empty;
        }

        EnsureInit();

        string buffId;
        if(!intToBuffId.TryGetValue(intId, out buffId))
        {
            return string.Empty;
        }
        return buffId;
    }

    /// <summary>
    /// Ensures the weapon and buff dictionaries are initialized. DO NOT CALL IN CONFIG CLASSES!
    /// </summary>
    public static void EnsureInit(bool force = false)
    {
        if(weaponIdToInt == null || force)
        {
            weaponIdToInt = new Dictionary<string, int>();
            intToWeaponId = new Dictionary<int, string>();
            var list = Config.Shared.WeaponDatabase.ToList();
            // The ordinal comparison makes the order independent of culture; for example, ids "b",
            // "a", "c" become a=0, b=1, c=2.
            list.Sort((WeaponTemplate a, WeaponTemplate b) =>
            {
                return string.Compare(a.id, b.id, System.StringComparison.Ordinal);
            });
            for(int i = 0; i < list.Count; i++)
            {
                // If two templates share an id, the string keeps the later index, while both
                // indexes map back to that id.
                weaponIdToInt[list[i].id] = i;
                intToWeaponId[i] = list[i].id;
            }
        }

        // buffs
        if(buffIdToInt == null || force)
        {
            buffIdToInt = new Dictionary<string, int>();
            intToBuffId = new Dictionary<int, string>();
            var list = Config.Shared.BuffDatabase.ToList();
            list.Sort((BuffTemplate a, BuffTemplate b) =>
            {
                return string.Compare(a.id, b.id, System.StringComparison.Ordinal);
            });
            for(int i = 0; i < list.Count; i++)
            {
                buffIdToInt[list[i].id] = i;
                intToBuffId[i] = list[i].id;
            }
        }
    }
}
