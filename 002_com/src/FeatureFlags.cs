/*
 * Decides whether a feature is on. A debug override set through DebugForceFeatureEnabled wins
 * first, even when config has no such flag. Otherwise the shared config flag with the enum
 * member's name is read. If that flag is on and has a requirement, the live session's requirement
 * check decides instead.
 */
using System.Collections.Generic;
using com.torvinex.orca.config;

public static class FeatureFlags
{
    public enum FeatureType
    {
        PartyMode,
        UninvertSteering,
        HonorBasedProgression,
        ResultsBeforeRewards,
        ReplayKit,
        RecordsScreen,
        UseAlternateCamera,
        HeavyTutorial,
        PowerMatching,
        PhotonMultiplayer,
        PhotonStatsTracking,
        LoadCMSOnLoadingTrack,
        DailyChallengesEnabled,
        VerboseRaceAnalytics,
        MapMeta,
        Offline,
        WheelSteeringControl,
        ButtonSteeringControl,
        WeaponFireButton,
        TutorialV2,
    }

    /// <summary>
    /// Stays null until the first forced override. Nothing here removes entries, and forcing the
    /// same feature again replaces its value.
    /// </summary>
    private static Dictionary<FeatureFlags.FeatureType, bool> debugForcedFeatures;

    public static bool IsFeatureEnabled(FeatureFlags.FeatureType type)
    {
        if (debugForcedFeatures != null && debugForcedFeatures.ContainsKey(type))
        {
            return debugForcedFeatures[type];
        }

        bool enabled = false;
        // The config id is the enum member's name, so renaming a member changes which config flag
        // it reads.
        string id = type.ToString();
        FeatureFlagTemplate flagTemplate = Config.Shared.GetFeatureFlagById(id);
        if (flagTemplate != null)
        {
            enabled = flagTemplate.IsEnabled();
        }

        // A requirement can only turn an enabled flag off, and it is skipped entirely while no
        // initialised session exists.
        if (enabled && flagTemplate.requirement != null && Session.Exists)
        {
            return Session.Instance.Requirements.PassesGenericRequirement(flagTemplate.requirement);
        }

        return enabled;
    }

    public static bool IsEnabled(this FeatureFlagTemplate flag)
    {
        return flag.enabled;
    }

    public static void DebugForceFeatureEnabled(FeatureFlags.FeatureType feature, bool enabled)
    {
        if (debugForcedFeatures == null)
        {
            debugForcedFeatures = new Dictionary<FeatureFlags.FeatureType, bool>();
        }

        debugForcedFeatures[feature] = enabled;
    }
}
