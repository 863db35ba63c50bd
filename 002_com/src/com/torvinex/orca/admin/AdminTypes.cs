/*
 * Status and operation codes for admin calls, with zero as NA. Each member has an explicit number,
 * so reordering or inserting members never shifts the codes of existing ones.
 */
namespace com.torvinex.orca.admin
{
    public enum AdminRpcStatus
    {
        NA = 0,
        OK = 1,
        ERROR = 2
    }

    public enum AdminType
    {
        NA = 0,
        Ping = 1,
        Search = 2,
        GetPlayer = 3,
        SetCMS = 4,
        SendGift = 5,
        CreatePlayer = 6,
        ChangeKartLevel = 7,
        ChangePlayerLevel = 8,
        ChangeDebugLevel = 9,
        AdjustServerTime = 10,
        AdjustInventoryItem = 11,
        UpdateSessionGoal = 12,
        ChangePlayerName = 13,
        GetServerTime = 14,
        UpdateDailyChallenge = 15,
        UpdateMapNode = 16
    }
}
