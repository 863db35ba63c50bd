// Stand-in for PUN classic's LobbyType enum (moved here from the game's NetworkConcepts.cs).
/// <summary>
/// Stored as a byte; the value 1 is not used.
/// </summary>
public enum LobbyType : byte
{
    Default = 0,

    SqlLobby = 2,

    AsyncRandomLobby = 3,
}
