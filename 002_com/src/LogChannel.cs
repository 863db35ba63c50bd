/// <summary>
/// The channels of LogChannels under the name some callers use; RPC logs go to the comms channel.
/// </summary>
public static class LogChannel
{
	public const string Multiplayer = LogChannels.Multiplayer;
	public const string UI = LogChannels.UI;
	public const string World = LogChannels.World;
	public const string RPC = LogChannels.Comms;
}
