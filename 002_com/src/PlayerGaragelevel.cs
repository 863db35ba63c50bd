/*
 * Derives a garage level from the profile's kart levels and passes the next-arena lookup to
 * ProgressionUtils; both TO methods are empty, so nothing here is persisted.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

public class PlayerGarageLevel : PlayerComponent
{
	public override void PopulateFromTO (UserProfileTO to)
	{

	}

	public override void PopulateToTO (UserProfileTO to)
	{

	}

	public int GetGarageLevel()
	{
        int garageLevel = 0;

        if (Profile != null && Profile.KartLevels != null)
        {
            Dictionary<uint, KartLevelInfo> kartLevelInfos = this.Profile.KartLevels.GetAllKartInfos();
            foreach (var item in kartLevelInfos)
            {
                KartTemplate kart = Config.Shared.GetKartDatabaseById(item.Key);
                int kartLevel = item.Value.level;

                // Levels count from each kart's minimum. Level 3 with minimum 2 adds 2, level 1
                // with minimum 1 adds 1, and the final minus one gives 2; with no karts the result
                // is -1.
                if (kartLevel > 0 && kart != null)
                    kartLevel -= OrcaConfigUtils.GetMinLevel(kart) - 1;

                garageLevel += kartLevel;                    
            }
            garageLevel -= 1;
        }
        return garageLevel;
	}

    public ArenaTemplate GetNextArena()
    {
        return ProgressionUtils.GetNextArena(this.Profile);
    }
}
