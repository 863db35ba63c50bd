/// <summary>
/// Log channels of the race world, on the shared channel names.
/// </summary>
public static class KartLog
{
    public static class Channel
    {
        public const string World = LogChannels.World;
    }
}
