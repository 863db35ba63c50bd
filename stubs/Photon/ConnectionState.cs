// Stand-in for PUN classic's ConnectionState enum (this file came with the game's sources).
/// <summary>
/// States of the network connection.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
