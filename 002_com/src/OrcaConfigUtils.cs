/*
 * Read-only helpers over the shared config templates. They derive a kart's level range from its
 * upgrade path and find skins and tints in Config.Shared by kart id. They build tutorial flag keys
 * and query the three passive slots of an upgrade path for water, jump and dirt behaviour, VFX,
 * icons and translated tooltips. The weapon helpers sort WeaponType values into mine, guided, self
 * and unguided groups. ClampKartLevel takes its bounds from GetMinLevel and GetMaxLevel, so both
 * read the same upgrade list.
 */
using System.Collections.Generic;
using com.torvinex.orca.config;
using UnityEngine;
using com.torvinex.assets;

public static class OrcaConfigUtils
{
    /// <summary>
    /// True only when the buff multiplies throttle by less than 1.0; a multiplier of 1.0 or above
    /// is never shieldable.
    /// </summary>
    public static bool BuffCanBuffBeShielded(BuffTemplate buffTemplate)
    {
        return buffTemplate.throttleMultiplier < 1.0f;
    }

    /// <summary>
    /// Returns the lowest level flagged buyingStartsAtThisLevel if any upgrade has the flag, else
    /// the lowest level overall. Example: levels 1, 2, 3 with the flag on 2 give 2; with no flag
    /// they give 1. A null template or path gives 1.
    /// </summary>
    public static int GetMinLevel(this KartTemplate template)
    {
        if (template != null)
        {
            KartUpgradePathGroup grp = template.upgradePath;
            if (grp != null)
            {
                // 1000 is the not-found marker for both minimums, so an empty upgrades list
                // returns 1000 and a real level of 1000 or more is never reported.
                int res = 1000;
                int res2 = 1000;
                foreach (KartUpgradePathTemplate upgradePath in grp.upgrades)
                {
                    if (upgradePath.level < res)
                    {
                        res = upgradePath.level;
                    }
                    if (upgradePath.level < res2 
                        && upgradePath.buyingStartsAtThisLevel)
                    {
                        res2 = upgradePath.level;
                    }
                }
                return res2 == 1000 ? res : res2;
            }
        }

        return 1;
    }

    /// <summary>
    /// Highest level in the upgrade path. An empty upgrades list returns the starting -1, while a
    /// null template or path gives 1.
    /// </summary>
    public static int GetMaxLevel(this KartTemplate template)
    {
        if (template != null)
        {
            KartUpgradePathGroup grp = template.upgradePath;
            if (grp != null)
            {
                int res = -1;
                foreach (KartUpgradePathTemplate upgradePath in grp.upgrades)
                {
                    if (upgradePath.level > res)
                    {
                        res = upgradePath.level;
                    }
                }
                return res;
            }
        }
        return 1;
    }

    /// <summary>
    /// Example: upgrades at levels 2 to 5 with buying from 3 turn level 1 into 3 and level 9 into
    /// 5. A null kart gets bounds 1 and 1, so every level becomes 1.
    /// </summary>
    public static int ClampKartLevel(KartTemplate kart, int level)
    {
        int minLevel = kart.GetMinLevel();
        int maxLevel = kart.GetMaxLevel();
        return Mathf.Clamp(level, minLevel, maxLevel);
    }

    /// <summary>
    /// Returns the first upgrade whose level equals the given one, or null for no match or no path.
    /// Unlike the min and max helpers, template is dereferenced without a null check, so it must be
    /// non-null.
    /// </summary>
    public static KartUpgradePathTemplate GetUpgradePathForLevel(this KartTemplate template, int level)
    {
        KartUpgradePathGroup grp = template.upgradePath;
        if (grp != null)
        {
            foreach (KartUpgradePathTemplate upgradePath in grp.upgrades)
            {
                if (upgradePath.level == level)
                {
                    return upgradePath;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches through skin.kart.id, so every skin scanned before the match needs a non-null kart
    /// reference. Returns the first match in database order, or null.
    /// </summary>
    public static KartSkinTemplate GetFirstSkinForKart(KartTemplate kart)
    {
        foreach (KartSkinTemplate skin in Config.Shared.KartSkin)
        {
            if (skin.kart.id == kart.id)
            {
                return skin;
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-match scan as GetFirstSkinForKart, over tints and through tint.kart.id.
    /// </summary>
    public static KartTintTemplate GetFirstTintForKart(KartTemplate kart)
    {
        foreach (KartTintTemplate tint in Config.Shared.KartTint)
        {
            if (tint.kart.id == kart.id)
            {
                return tint;
            }
        }
        return null;
    }

    /// <summary>
    /// Every configured skin of the kart, in database order.
    /// </summary>
    public static KartSkinTemplate[] GetKartSkins(this KartTemplate kart)
    {
        List<KartSkinTemplate> skins = new List<KartSkinTemplate>();
        foreach (KartSkinTemplate skin in Config.Shared.KartSkin)
        {
            // Compares kart_id rather than going through the kart reference, and skips null
            // entries.
            if (skin != null && skin.kart_id == kart.id)
            {
                skins.Add(skin);
            }
        }
        // Never null; a kart with no skins gets an empty array.
        return skins.ToArray();
    }

    /// <summary>
    /// Every configured paint of the kart, in database order.
    /// </summary>
    public static KartTintTemplate[] GetKartTints(this KartTemplate kart)
    {
        List<KartTintTemplate> tints = new List<KartTintTemplate>();
        foreach (KartTintTemplate tint in Config.Shared.KartTint)
        {
            if (tint != null && tint.kart_id == kart.id)
            {
                tints.Add(tint);
            }
        }
        return tints.ToArray();
    }

    /// <summary>
    /// The tutorial flag counted up each time the skin is selected; a count of zero marks it new.
    /// </summary>
    public static string GetTutorialFlagString(this KartSkinTemplate skin)
    {
        // The key depends only on the id. Skins and tints use different prefixes, so a skin and a
        // tint with the same id never share a flag.
        return "kart_skin_" + skin.id;
    }

    public static string GetTutorialFlagString(this KartTintTemplate tint)
    {
        return "kart_tint_" + tint.id;
    }

    /// <summary>
    /// True if any of the three slots is set and has a water behaviour; an empty slot counts as
    /// false.
    /// </summary>
    public static bool HasAnyWaterPassives(this KartUpgradePathTemplate upgradePath)
    {
        bool hasWaterPrimary = upgradePath.primaryPassive != null && upgradePath.primaryPassive.waterBehaviour != null;
        bool hasWaterSecond = upgradePath.secondPassive != null && upgradePath.secondPassive.waterBehaviour != null;
        bool hasWaterThird = upgradePath.thirdPassive != null && upgradePath.thirdPassive.waterBehaviour != null;

        return hasWaterPrimary || hasWaterSecond || hasWaterThird;
    }

    public static UnityAsset GetWaterPassiveVFX(this KartUpgradePathTemplate upgradePath)
    {
        //We do not want to have multiple VFX for the same thing so we just return the first we find.
        if (upgradePath.primaryPassive != null && upgradePath.primaryPassive.waterVfx != null)
        {
            return upgradePath.primaryPassive.waterVfx;
        }
        if (upgradePath.secondPassive != null && upgradePath.secondPassive.waterVfx != null)
        {
            return upgradePath.secondPassive.waterVfx;
        }
        if (upgradePath.thirdPassive != null && upgradePath.thirdPassive.waterVfx != null)
        {
            return upgradePath.thirdPassive.waterVfx;
        }

        // Also null when a passive has a water behaviour but no water VFX, so a true
        // HasAnyWaterPassives does not promise a non-null result here.
        return null;
    }

    /// <summary>
    /// Same three-slot check as HasAnyWaterPassives, against jumpBehaviour.
    /// </summary>
    public static bool HasAnyJumpPassives(this KartUpgradePathTemplate upgradePath)
    {
        bool hasJumpPrimary = upgradePath.primaryPassive != null && upgradePath.primaryPassive.jumpBehaviour != null;
        bool hasJumpSecond = upgradePath.secondPassive != null && upgradePath.secondPassive.jumpBehaviour != null;
        bool hasJumpThird = upgradePath.thirdPassive != null && upgradePath.thirdPassive.jumpBehaviour != null;

        return hasJumpPrimary || hasJumpSecond || hasJumpThird;
    }

    public static UnityAsset GetJumpPassiveVFX(this KartUpgradePathTemplate upgradePath)
    {
        //We do not want to have multiple VFX for the same thing so we just return the first we find.
        if (upgradePath.primaryPassive != null && upgradePath.primaryPassive.jumpVfx != null)
        {
            return upgradePath.primaryPassive.jumpVfx;
        }
        if (upgradePath.secondPassive != null && upgradePath.secondPassive.jumpVfx != null)
        {
            return upgradePath.secondPassive.jumpVfx;
        }
        if (upgradePath.thirdPassive != null && upgradePath.thirdPassive.jumpVfx != null)
        {
            return upgradePath.thirdPassive.jumpVfx;
        }

        // Null when no slot defines a jump VFX, even if one has a jump behaviour.
        return null;
    }

    /// <summary>
    /// Same three-slot check as HasAnyWaterPassives, against dirtBehaviour.
    /// </summary>
    public static bool HasAnyDirtPassives(this KartUpgradePathTemplate upgradePath)
    {
        bool hasDirtPrimary = upgradePath.primaryPassive != null && upgradePath.primaryPassive.dirtBehaviour != null;
        bool hasDirtSecond = upgradePath.secondPassive != null && upgradePath.secondPassive.dirtBehaviour != null;
        bool hasDirtThird = upgradePath.thirdPassive != null && upgradePath.thirdPassive.dirtBehaviour != null;

        return hasDirtPrimary || hasDirtSecond || hasDirtThird;
    }

    public static UnityAsset GetDirtPassiveVFX(this KartUpgradePathTemplate upgradePath)
    {
        //We do not want to have multiple VFX for the same thing so we just return the first we find.
        if (upgradePath.primaryPassive != null && upgradePath.primaryPassive.dirtVfx != null)
        {
            return upgradePath.primaryPassive.dirtVfx;
        }
        if (upgradePath.secondPassive != null && upgradePath.secondPassive.dirtVfx != null)
        {
            return upgradePath.secondPassive.dirtVfx;
        }
        if (upgradePath.thirdPassive != null && upgradePath.thirdPassive.dirtVfx != null)
        {
            return upgradePath.thirdPassive.dirtVfx;
        }

        // Null when no slot defines a dirt VFX, even if one has a dirt behaviour.
        return null;
    }

    /// <summary>
    /// Null when the primary slot or its image is unset; the second and third icon helpers follow
    /// the same rule for their slots.
    /// </summary>
    public static UnityAsset GetPrimaryPassiveIcon(this KartUpgradePathTemplate upgradePath)
    {
        if (upgradePath.primaryPassive != null && upgradePath.primaryPassive.uiImage != null)
        {
            return upgradePath.primaryPassive.uiImage;
        }
        return null;
    }

    public static UnityAsset GetSecondPassiveIcon(this KartUpgradePathTemplate upgradePath)
    {
        if (upgradePath.secondPassive != null && upgradePath.secondPassive.uiImage != null)
        {
            return upgradePath.secondPassive.uiImage;
        }

        return null;
    }

    public static UnityAsset GetThirdPassiveIcon(this KartUpgradePathTemplate upgradePath)
    {
        if (upgradePath.thirdPassive != null && upgradePath.thirdPassive.uiImage != null)
        {
            return upgradePath.thirdPassive.uiImage;
        }
        return null;
    }

    /// <summary>
    /// Runs the tooltip value through Lang.Tran. Returns null, not an empty string, when the slot
    /// or its tooltip is missing, so callers must handle null.
    /// </summary>
    public static string GetPrimaryPassiveTooltip(this KartUpgradePathTemplate upgradePath)
    {
        if (upgradePath.primaryPassive != null && upgradePath.primaryPassive.tooltip != null)
        {
            return Lang.Tran(upgradePath.primaryPassive.tooltip);
        }
        return null;
    }

    public static string GetSecondPassiveTooltip(this KartUpgradePathTemplate upgradePath)
    {
        if (upgradePath.secondPassive != null && upgradePath.secondPassive.tooltip != null)
        {
            return Lang.Tran(upgradePath.secondPassive.tooltip);
        }

        return null;
    }

    public static string GetThirdPassiveTooltip(this KartUpgradePathTemplate upgradePath)
    {
        if (upgradePath.thirdPassive != null && upgradePath.thirdPassive.tooltip != null)
        {
            return Lang.Tran(upgradePath.thirdPassive.tooltip);
        }
        return null;
    }

    /// <summary>
    /// Both Track and TrackWithCountdown count as mines.
    /// </summary>
    public static bool IsMine(this WeaponTemplate template)
    {
        return template.weaponType == WeaponType.Track || template.weaponType == WeaponType.TrackWithCountdown;
    }

    /// <summary>
    /// Five targeting types count as guided. A WeaponType not named in IsMine, IsGuided, IsSelf or
    /// IsUnguided makes all four return false.
    /// </summary>
    public static bool IsGuided(this WeaponTemplate template)
    {
        return template.weaponType == WeaponType.Forward
            || template.weaponType == WeaponType.Rearward
            || template.weaponType == WeaponType.Leader
            || template.weaponType == WeaponType.All
            || template.weaponType == WeaponType.AllInRange;
    }

    public static bool IsSelf(this WeaponTemplate template)
    {
        return template.weaponType == WeaponType.Self;
    }

    public static bool IsUnguided(this WeaponTemplate template)
    {
        return template.weaponType == WeaponType.Unguided;
    }
}
