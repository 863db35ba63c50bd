/*
 * Contract that a multiplayer backend implements: connection state, master-client status, server
 * time, room listing, joining and creating rooms, room and player properties, and network stats.
 * Room operations return IEnumerator so callers can run them as coroutines, and results come back
 * through the result objects that callers pass in.
 */
using ExitGames.Client.Photon;
using System.Collections;
using com.torvinex.orca.config;

public interface IMultiplayerProtocol
{
	void Init( Multiplayer parent );
	bool Connected { get; }
	void Disconnect();
	void Stop();

	bool IsMasterClient { get; }

	long ServerTimeMs { get; }

	IEnumerator GetRooms( MultiplayerRoomsResult result );

	MultiplayerRoom Room { get; }
	void CloseRoom();
	bool IsRoomOpen { get; }

	IEnumerator JoinRoom( MultiplayerProtocolResult resultOutput, MultiplayerRoom room = null, int? lowerPower = null, int? upperPower = null, TrackTemplate track = null );

	IEnumerator CreateRoom( string roomName, MultiplayerProtocolResult resultOutput, TrackTemplate track = null );

	object GetProperty( MultiplayerRoom room, string key, object defaultValue=null );
	void SetProperty( MultiplayerRoom room, string key, object value );

	object GetProperty( PlayerMultiplayer player, string key, object defaultValue=null );
	void SetProperty( PlayerMultiplayer player, string key, object value );

	void RecordStats();

	NetworkStats GetStats();
}
