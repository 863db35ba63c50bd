// Stand-in for PUN classic's ServerConnection enum (this file came with the game's sources).
/// <summary>
/// Which server a client is connected to.
/// </summary>
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
};
