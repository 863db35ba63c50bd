/// <summary>
/// Log channel of multiplayer races, on the shared channel names.
/// </summary>
public static class MultiplayerLog
{
    public const string LOG_CHANNEL = LogChannels.Multiplayer;
}
