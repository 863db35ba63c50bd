/*
 * Option kinds for graphics, challenges, notifications, goals, track surfaces and weapons.
 */
namespace com.torvinex.orca.config
{
    public enum AASampleCount
    {
        /// <summary>
        /// Members without explicit values are numbered from 0 in declaration order, so Off is 0
        /// and Eight is 3. Inserting or reordering members changes the ints of the members after
        /// them.
        /// </summary>
        Off,
        Two,
        Four,
        Eight
    }

    public enum BlendWeightCount
    {
        One,
        Two,
        Four
    }

    public enum DailyChallengeEventType
    {
        Dash
    }

    public enum LocalNotificationType
    {
        SessionGoal,
        Constant,
        DailyChest
    }

    public enum RefreshRate
    {
        /// <summary>
        /// Thirty is 0, Sixty is 1 and OneHunderedAndTwenty is 2, so the int value is an index and
        /// not the rate.
        /// </summary>
        Thirty,
        Sixty,
        OneHunderedAndTwenty
    }

    public enum RequirementResolveType
    {
        Any,
        All
    }

    public enum SessionGoalType
    {
        Podium,
        Win
    }

    public enum TrackEntitySurfaceType
    {
        NA = 0,
        Ontrack = 1,
        Offtrack = 2,
        Water = 3,
        Dirt = 4,
        BoostPad = 5,
        Jump = 6
    }

    public enum TrackWeaponBehaviour
    {
        Still,
        ScuttleLeftRight
    }

    public enum WeaponHitType
    {
        Direct,
        Area
    }

    public enum WeaponType
    {
        /// <summary>
        /// Self is 0, which makes it the default of an unset WeaponType.
        /// </summary>
        Self = 0,
        Forward = 1,
        Track = 2,
        Rearward = 3,
        Leader = 4,
        Unguided = 5,
        TrackWithCountdown = 6,
        All = 7,
        AllInRange = 8,
        KartAttach = 9,
        AroundCaster = 10
    }
}
