/// <summary>
/// Holds a room array, which is null until something assigns it.
/// </summary>
public class MultiplayerRoomsResult
{
	public MultiplayerRoom[] Rooms;
}
