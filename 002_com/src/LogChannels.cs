/// <summary>
/// Channel name constants passed to the logger's channel calls, such as DeviceNotifications in the
/// notification scheduling code.
/// </summary>
public class LogChannels
{
	public const string 
		Config = "config",
		UI = "UI",
		World = "World",
		GAME = "Game",
		Comms = "comms",
		RPC = "RPC",
		Multiplayer = "Multiplayer",
		Matchmaking = "Matchmaking",
		Apetesso = "Apetesso",
		Assets = "Assets",
		Resources = "Resources",
		DeviceNotifications = "Notifications";
}
