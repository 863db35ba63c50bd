using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.config;

/// <summary>
/// Shortcuts into the shared config: the currencies, the economy settings and the karts and shop
/// items that the menus list.
/// </summary>
public static class ConfigExtensions
{
    public static ResourceTemplate GetPremiumCurrency(this GameConfig config)
    {
        return config.Settings.Currencies.premium;
    }

    public static ResourceTemplate GetSoftCurrency(this GameConfig config)
    {
        return config.Settings.Currencies.soft;
    }

    public static EconomyConfig GetEconomyConfig(this GameConfig config)
    {
        return config.Settings.Economy;
    }

    /// <summary>
    /// The karts marked visible, in database order; with showHidden every kart.
    /// </summary>
    public static IEnumerable<KartTemplate> GetAllKartsVisible(bool showHidden)
    {
        return Config.Shared.KartDatabase.Where(k => k != null && (k.visible || showHidden));
    }

    /// <summary>
    /// The visible shop items that the player's current arena offers; none without a profile or
    /// an arena.
    /// </summary>
    public static IEnumerable<ShopItem> GetShopItemsForCurrentArena()
    {
        if (!Session.HasProfile)
        {
            return new ShopItem[0];
        }
        ArenaTemplate arena = Session.Instance.Profile.Arena.GetCurrentArena();
        if (arena == null || arena.shopItemsAvailable == null)
        {
            return new ShopItem[0];
        }
        return arena.shopItemsAvailable.Where(item => item != null && item.visible);
    }

    /// <summary>
    /// Owned by the session's player and never selected yet.
    /// </summary>
    public static bool OwnsSkinAndNew(this KartSkinTemplate skin)
    {
        return Session.HasProfile && Session.Instance.Profile.KartLevels.OwnsKartSkin(skin)
            && TutorialUtils.GetFlagCount(skin.GetTutorialFlagString()) == 0;
    }

    /// <summary>
    /// Never selected yet, whether owned or not.
    /// </summary>
    public static bool KartTintNew(this KartTintTemplate tint)
    {
        return TutorialUtils.GetFlagCount(tint.GetTutorialFlagString()) == 0;
    }

    public static bool OwnsTintAndNew(this KartTintTemplate tint)
    {
        return Session.HasProfile && Session.Instance.Profile.KartLevels.OwnsKartTint(tint) && tint.KartTintNew();
    }
}
