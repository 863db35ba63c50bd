/*
 * Maps between currency ids, ResourceTemplate entries in Config.Shared and the obsolete
 * UiResourceType enum, and builds Resource values from a type id and an amount.
 * GetResourceTemplate(UiResourceType) and FromTemplateId link the soft, premium and xp entries of
 * the Currencies settings.
 */
using com.torvinex.orca.config;

public static class ResourceUtils
{
    [System.ObsoleteAttribute("We want to use currencies from cms instead. please find a way to map it back")]
    public enum UiResourceType
    {
        soft, premium, xp, UNKNOWN
    }

    public static ResourceTemplate GetResourceTemplate(string id)
    {
        return Config.Shared.GetResourceTypeDatabaseById(id);
    }

    /// <summary>
    /// Copies only template.id into the Resource, so both Create overloads give the same result for
    /// the same id.
    /// </summary>
    public static Resource Create(ResourceTemplate template, int amount)
    {
        Resource res = new Resource();
        res.type = template.id;
        res.amount = amount;
        return res;
    }

    public static Resource Create(string id, int amount)
    {
        Resource res = new Resource();
        res.type = id;
        res.amount = amount;
        return res;
    }

    public static ResourceTemplate GetResourceTemplate(UiResourceType resourceType)
    {
        if (resourceType == UiResourceType.premium)
        {
            return Config.Shared.Settings.Currencies.premium;
        }
        else if (resourceType == UiResourceType.soft)
        {
            return Config.Shared.Settings.Currencies.soft;
        }
        else if (resourceType == UiResourceType.xp)
        {
            return Config.Shared.Settings.Currencies.xp;
        }
        // UNKNOWN, or any value not named above, yields null.
        return null;
    }

    public static UiResourceType FromTemplateId(string templateid)
    {
        // Ids are compared by string equality in the order soft, premium, xp. If two settings
        // shared an id, the earlier type would win, and an unmatched id returns UNKNOWN.
        if (templateid == Config.Shared.Settings.Currencies.soft_id) return UiResourceType.soft;
        else if (templateid == Config.Shared.Settings.Currencies.premium_id) return UiResourceType.premium;
        else if (templateid == Config.Shared.Settings.Currencies.xp_id) return UiResourceType.xp;
        return UiResourceType.UNKNOWN;
    }
}
