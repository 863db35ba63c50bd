/// <summary>
/// Keys of the Photon room properties, the same keys that MultiplayerRoom reads and
/// LocalMultiplayerProtocol writes. The SQL lobby filters only on keys C0 to C9, so the keys that
/// matchmaking filters on are among those. AI profiles are stored under AiValueKey followed by
/// their index ("ai0", "ai1", ...), their count under AiCountKey.
/// </summary>
public static class PhotonHashPropertyStrings
{
	public const string RaceTypeKey = "C0";
	public const string ArenaKey = "C1";
	public const string TrackKey = "C2";
	public const string PowerKey = "C3";
	public const string ServerStateKey = "S";
	public const string AiCountKey = "ai";
	public const string AiValueKey = "ai";
	public const string RoomIDKey = "ID";
}
