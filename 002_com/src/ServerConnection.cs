/// <summary>
/// Which server a client is connected to.
/// </summary>
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
};
