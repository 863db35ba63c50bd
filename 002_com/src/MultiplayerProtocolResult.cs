/// <summary>
/// Three independent outcome flags; nothing here keeps them mutually exclusive.
/// </summary>
public class MultiplayerProtocolResult
{
	public bool Success;

	public bool RoomAlreadyExists;

	public bool Unavailable;
}
