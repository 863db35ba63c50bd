/*
 * Codes for game RPC calls, with NA as zero and so the default of an unset field.
 */
namespace com.torvinex.orca.commands
{
    public enum RpcType
    {
        NA = 0,
        /// <summary>
        /// The codes run from 1 to 24 without gaps. Because each number is explicit, a new call can
        /// take 25 without changing any existing code.
        /// </summary>
        GetPlayer = 1,
        SavePlayerSettings = 2,
        SaveRaceResult = 3,
        SyncPlayer = 4,
        PlayerLevelUp = 5,
        GetNotifications = 6,
        KartLevelUp = 7,
        BuyKart = 8,
        ConvertResource = 9,
        StartSessionGoal = 10,
        CompleteSessionGoal = 11,
        PayToSkipKart = 12,
        KartUpgradeComplete = 13,
        SkipSessionGoal = 14,
        OpenGacha = 15,
        BuyShopItem = 16,
        ClaimHonorReward = 17,
        SetEloPower = 18,
        DebugSetPlayerProfile = 19,
        SavePlayerName = 20,
        StartRace = 21,
        SavePlayerCharacter = 22,
        SavePlayerKart = 23,
        ReconcileOfflinePlay = 24
    }
}
