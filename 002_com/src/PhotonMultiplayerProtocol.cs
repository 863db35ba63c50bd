/*
 * Bridges the game's multiplayer layer to Photon PUN: Init attaches a PhotonView and keeps the
 * object across scene loads, ConnectTask configures and opens the connection, and JoinRoom and
 * CreateRoom queue a result object that Photon callbacks fill in later. Both room requests first
 * run PreJoinOrCreateRoomTask, which connects, leaves any current room, waits for the master
 * server and publishes the local loadout. The awaitingRoomJoinResults list is the shared
 * handshake: coroutines poll until OnRoomJoinResult marks each pending result and empties the
 * list. Room players are rebuilt from Photon's player list when players join or leave, and Update
 * recreates AI sync objects when master-client status changes.
 */
using ExitGames.Client.Photon;
using com.torvinex.orca;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using torvinex.common.extensions;

/// <summary>
/// Photon Multiplayer protocol interface.
/// This has very limited support for orca's multiplayer achitecture,
/// instead it hacks in photon knowledge at various relevant points.
/// It may be possible to rewrite this in the future for better abstraction.
/// </summary>
public class PhotonMultiplayerProtocol : Photon.PunBehaviour, IMultiplayerProtocol {
	/// <summary>
	/// Parent set once by Init. Its MultiplayerType chooses the lobby name and loadout, and its
	/// State is told about disconnects that are not raised as errors.
	/// </summary>
	Multiplayer multiplayer;
	public bool DebugDrawState;

	/// <summary>
	/// Reset when a connection attempt starts and again on reaching the master server, creating a
	/// room or joining one.
	/// </summary>
	PhotonIntTimeWrapper serverTimeWrapper;

	/// <summary>
	/// Cached room; Update_RoomState rebuilds it when Photon's room name differs and nulls it when
	/// not in a room. Read it through Room so it is refreshed first.
	/// </summary>
	MultiplayerRoom _room;

	/// <summary>
	/// Local player's sync object, created by UpdateRoomPlayers on first need and destroyed by
	/// Update_RoomState once no room is active.
	/// </summary>
	PhotonProtocolPlayerSync mySync;

	/// <summary>
	/// Master status seen on the previous Update, so AI syncs are rebuilt only on a change.
	/// </summary>
	bool wasMaster = false;

	/// <summary>
	/// Results of pending join or create requests; their coroutines wait until the entry is
	/// removed. OnRoomJoinResult and Disconnect empty it, and while it is non-empty
	/// PreJoinOrCreateRoomTask logs that a request is already in progress.
	/// </summary>
	List<MultiplayerProtocolResult> awaitingRoomJoinResults = new List<MultiplayerProtocolResult>();
	/// <summary>
	/// AI sync objects created while this client is master; removed with PhotonNetwork.Destroy
	/// whenever master status flips.
	/// </summary>
	List<PhotonProtocolPlayerSync> aiSyncs = new List<PhotonProtocolPlayerSync>();

	public void Init(Multiplayer parent)
	{
		// Makes Init a one-time call per object; a second parent throws.
		if (multiplayer != null)
		{
			// can't initialize another Multiplayer on this singleton object
			throw new Exception();
		}
		multiplayer = parent;


		serverTimeWrapper = new PhotonIntTimeWrapper();

		// Adds a PhotonView only if none exists; observed = this routes the view's serialization
		// through this component.
		gameObject.AddMissingComponent<PhotonView>();
		// The configured number is cast straight to Photon's ViewSynchronization, so it must hold
		// a valid member value.
		photonView.synchronization = (ViewSynchronization)(Int32)(Config.Shared.Settings.Multiplayer.photonViewSyncType);
		photonView.observed = this;

		// Keeps the object and its Photon callbacks alive across scene loads; Stop destroys it
		// explicitly.
		DontDestroyOnLoad(gameObject);
	}

	public bool Connected {
		get { return PhotonNetwork.connected; }
	}

	/// <summary>
	/// Disconnect runs first, emptying pending join results before the object is destroyed.
	/// </summary>
	public void Stop()
	{
		Disconnect();

		Destroy(this.gameObject);
	}

	public long ServerTimeMs { get {return PhotonNetwork.ServerTimestamp;} }

	public bool IsMasterClient {
		get { return PhotonNetwork.isMasterClient; }
	}

	/// <summary>
	/// Returns at once when already connected and ready, and starts a connection only from
	/// Disconnected; in any other state it just waits. It reports nothing, so callers must check
	/// PhotonNetwork.connectedAndReady afterwards.
	/// </summary>
	IEnumerator ConnectTask() {
		if (PhotonNetwork.connectedAndReady)
		{
			yield break;
		}
		else if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			PhotonNetwork.offlineMode = false; // ! offline just masks what you would normally see, doesnt actually stop pcon stuff
			PhotonNetwork.autoJoinLobby = false;
			PhotonNetwork.sendRate = Config.Shared.Settings.Multiplayer.photonSendRate;
			PhotonNetwork.sendRateOnSerialize = Config.Shared.Settings.Multiplayer.photonSendOnSerialize;
			String connectionSetting = GetConnectionString();
			PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
			PhotonNetwork.networkingPeer.DebugOut = ExitGames.Client.Photon.DebugLevel.OFF;

			// override with selfhosted ip
			if (DeviceSettings.DebugMode && !string.IsNullOrEmpty(GameFeatures.Instance.Multiplayer_SelfHostedAddress)) {
				Logger.DebugCh(LogChannels.Multiplayer, "Selfhost", GameFeatures.Instance.Multiplayer_SelfHostedAddress);
				PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.SelfHosted;
				PhotonNetwork.PhotonServerSettings.ServerAddress = GameFeatures.Instance.Multiplayer_SelfHostedAddress;
			}
			else if (DeviceSettings.PrefRegion == CloudRegionCode.none) {
				Logger.DebugCh(LogChannels.Multiplayer, "BestRegion");
				PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
			}
			else {
				Logger.DebugCh(LogChannels.Multiplayer, "Cloud", DeviceSettings.PrefRegion);
				PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.PhotonCloud;
				PhotonNetwork.PhotonServerSettings.PreferredRegion = DeviceSettings.PrefRegion;
			}
			// The same millisecond setting is the silence limit used by HeartBeat and
			// HasDisconnected.
			PhotonNetwork.networkingPeer.DisconnectTimeout = (int)Config.Shared.Settings.Multiplayer.photonConnectTimeoutMsecs;
			// disconnect if no activity detected
			PhotonNetwork.PhotonServerSettings.Protocol = (ConnectionProtocol)((byte)Config.Shared.Settings.Multiplayer.photonConnectionProtocol);

			// Resets server time tracking so it starts fresh for this connection.
			serverTimeWrapper.Reset();
			Logger.InfoCh(LogChannels.Multiplayer, "Connecting", connectionSetting, PhotonNetwork.connectionState, "preferredRegion", DeviceSettings.PrefRegion, PhotonNetwork.PhotonServerSettings.Protocol);
			PhotonNetwork.ConnectUsingSettings(connectionSetting);
		}
		// photonConnectTimeout is added to local time; the loop checks once per frame until ready
		// or past the deadline.
		DateTime timeout = DateTime.Now + Config.Shared.Settings.Multiplayer.photonConnectTimeout;
		while (!PhotonNetwork.connectedAndReady && DateTime.Now < timeout)
		{
			yield return null;
		}
		Logger.DebugCh(LogChannels.Multiplayer, "Connection state", PhotonNetwork.connectedAndReady, PhotonNetwork.connecting, PhotonNetwork.connectionState);
	}

	/// <summary>
	/// Returns the first override whose gameVersionNumber equals the fixed version literal;
	/// otherwise formats the multiplayer version with the content version stripped of its '+'
	/// suffix. Photon treats this as the game version, so only clients with the same string can
	/// meet.
	/// </summary>
	String GetConnectionString()
	{
		foreach (MultiplayerVersionStringOverride multiplayerVersionStringOverride in Config.Shared.Settings.Multiplayer.multiplayerVersionStringOverrideList){
			if (!String.IsNullOrEmpty(multiplayerVersionStringOverride.gameVersionNumber) && "0.4.0.911" == multiplayerVersionStringOverride.gameVersionNumber){
				return multiplayerVersionStringOverride.multiplayerVersionString;
			}
		}
		return string.Format ("Orca;MultiplayerVersion:{0},GameContentVersion:{1}", "MP0.0.2", GetStrippedGameContentVersion(Config.Shared.version));
	}

	/// <summary>
	/// Loops forever, checking once a second: when connected and nothing has arrived for longer
	/// than photonConnectTimeoutMsecs, the session's multiplayer is switched to
	/// MultiplayerInactiveState. It must be run as a coroutine.
	/// </summary>
	public IEnumerator HeartBeat()
	{
		while (true)
		{
			if (PhotonNetwork.connectionState == ConnectionState.Connected)
			{
				int timeSinceLastReceive = SupportClass.GetTickCount() - PhotonNetwork.networkingPeer.TimestampOfLastSocketReceive;
				if (timeSinceLastReceive > Config.Shared.Settings.Multiplayer.photonConnectTimeoutMsecs &&
					PhotonNetwork.connectionState == ConnectionState.Connected) 
				{
					Logger.DebugCh(LogChannels.Multiplayer, "Not received anything for a while, disconnecting");
					Session.Instance.Multiplayer.SetState<MultiplayerInactiveState>(null, false);
				}	
			}

			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Example: "1.2.3+abc" gives "1.2.3"; "1.2+a+b" splits into three parts and comes back
	/// unchanged; null gives an empty string.
	/// </summary>
	public static string GetStrippedGameContentVersion(string gameConfigVersion)
	{
		if (gameConfigVersion == null)
		{
			// no versionDate. Join on app version
			return string.Empty;
		}
		string versionString = gameConfigVersion;
		var parts = versionString.Split('+');
		if (parts.Length == 2)
		{
			versionString = parts[0];
		}
		return versionString;
	}

	/// <summary>
	/// Doubles single quotes so a value can sit inside a quoted literal of the SQL lobby filter,
	/// e.g. "o'x" becomes "o''x". Null stays null, which String.Format renders as nothing.
	/// </summary>
	static string EscapeSqlValue(object value)
	{
		return value == null ? null : value.ToString().Replace("'", "''");
	}

	/// <summary>
	/// Without a room it does a random join in the SQL lobby filtered by arena, and optionally by
	/// power range and track; with a room it joins by name. It then waits with no timeout until a
	/// callback or Disconnect resolves resultOutput. Unavailable is set only when the connection is
	/// not ready.
	/// </summary>
	public IEnumerator JoinRoom(MultiplayerProtocolResult resultOutput, MultiplayerRoom room = null, 
	                            int? lowerPower = null, int? upperPower = null, TrackTemplate track = null)
	{
		Logger.DebugCh(LogChannels.Multiplayer, "joining room");
		yield return PreJoinOrCreateRoomTask();
		if (!PhotonNetwork.connectedAndReady)
		{
			Logger.WarnCh(LogChannels.Multiplayer, "Photon not connected, can't join room");
			resultOutput.Unavailable = true;
			yield break;
		}

		// Registered before the request goes out so a callback arriving soon after still finds it.
		awaitingRoomJoinResults.Add(resultOutput);

		if (room == null)
		{
			// Example: arena "a1", power 100 to 200 and track "t" give: arena key = 'a1' and power
			// key >= 100 and power key <= 200 and track key = 't'.
			String sqlLobbyFilter = String.Format("{0} = '{1}'", MultiplayerRoom.KEY_ARENA_ID, EscapeSqlValue(Session.Instance.Profile.Arena.GetCurrentArena().id));

			if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PowerMatching)){
				// The power range is added only with the feature flag on and both bounds given; a
				// single bound is ignored.
				if(lowerPower.HasValue && upperPower.HasValue) {
					sqlLobbyFilter += String.Format(" and {0} >= {1} and {0} <= {2}", MultiplayerRoom.KEY_ROOM_POWER, lowerPower.Value, upperPower.Value);
				}
			} 

			if (track != null)
			{
				sqlLobbyFilter += String.Format(" and {0} = '{1}'", MultiplayerRoom.KEY_TRACK_ID, EscapeSqlValue(track.id));
			}

			Logger.DebugCh(LogChannels.Multiplayer, sqlLobbyFilter);

			// No expected properties are passed, so matching rests on the SQL filter alone.
			ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
			TypedLobby lobby = new TypedLobby(multiplayer.MultiplayerType.ToString(), LobbyType.SqlLobby);
			uint maxPlayers = Config.Shared.Settings.Multiplayer.maxPlayers;
			PhotonNetwork.JoinRandomRoom(roomProperties, (byte)maxPlayers,ExitGames.Client.Photon.MatchmakingMode.FillRoom, lobby, sqlLobbyFilter, null);
		}
		else
		{
			PhotonNetwork.JoinRoom(room.Name);
		}
			
		
		// Disconnect also ends this wait by clearing the list, leaving Success unchanged.
		while (awaitingRoomJoinResults.Contains(resultOutput)) 
		{
			yield return null;
		}

		if(resultOutput.Success){
			OrcaAnalytics.TrackRaceEvent(OrcaAnalyticEvents.Race.EnterLobby);
		}
	}

	/// <summary>
	/// Checks only the room list Photon last delivered to the lobby.
	/// </summary>
	bool RoomExists(String roomName) {

		var roomInfo = PhotonNetwork.GetRoomList ();
		var roomAlreadyExists = roomInfo.Exists (r => r.name == roomName);

		return roomAlreadyExists;
	}

	/// <summary>
	/// Creates a named room unless the cached lobby list already holds that name, in which case
	/// only RoomAlreadyExists is set. When the connection is not ready it returns without touching
	/// resultOutput.
	/// </summary>
	public IEnumerator CreateRoom(String roomName, MultiplayerProtocolResult resultOutput, TrackTemplate explicitTrack) {
		Logger.DebugCh(LogChannels.Multiplayer, "create room");
		yield return PreJoinOrCreateRoomTask();
		if (!PhotonNetwork.connectedAndReady)
		{
			Logger.WarnCh(LogChannels.Multiplayer, "Photon not connected, can't create room");
			yield break;
		}

		if(RoomExists(roomName))
		{
			resultOutput.RoomAlreadyExists = true;
		}
		else
		{

			TypedLobby lobby = new TypedLobby(multiplayer.MultiplayerType.ToString(), LobbyType.SqlLobby);
			var arena = Session.Instance.Profile.Arena.GetCurrentArena ();
			int power = Session.Instance.Profile.Power;
			var roomProperties = new ExitGames.Client.Photon.Hashtable();
			var roomOptions = new RoomOptions();

			// Arena rooms expose arena, power and track to the lobby for SQL matching and take
			// their size from the arena; other types expose only type and state and use the
			// configured maximum.
			if (multiplayer.MultiplayerType == RaceType.Arena)
			{
				roomOptions.customRoomPropertiesForLobby = new string[]{
					MultiplayerRoom.KEY_TYPE, MultiplayerRoom.KEY_ARENA_ID, MultiplayerRoom.KEY_ROOM_POWER, MultiplayerRoom.KEY_TRACK_ID
				};
				roomProperties[MultiplayerRoom.KEY_ARENA_ID] = arena.id;
				roomProperties[MultiplayerRoom.KEY_ROOM_POWER] = power;
				roomOptions.maxPlayers = (byte)arena.maxPlayers;
			}
			else
			{
				roomOptions.customRoomPropertiesForLobby = new string[]{
					MultiplayerRoom.KEY_TYPE,
					MultiplayerRoom.KEY_STATE
				};
				roomOptions.maxPlayers = (byte)(Config.Shared.Settings.Multiplayer.maxPlayers);
			}

			roomProperties[MultiplayerRoom.KEY_TYPE] = multiplayer.MultiplayerType;
			// The current arena is used for picking a track even for non-arena room types.
			var track = explicitTrack ?? MultiplayerRoom.PickNextTrack(null, arena);
			roomProperties[MultiplayerRoom.KEY_TRACK_ID] = track.id;
			roomProperties[MultiplayerRoom.KEY_STATE] = MultiplayerRoom.RoomState.Room;

			// Requests five AI profiles; stored as a count under KEY_AI plus one entry per index,
			// whose key is KEY_AI with the index appended, e.g. KEY_AI + 0.
			var aiValues = AiUtils.GenerateAiProfiles(Session.Instance.Profile.Power, Session.Instance.Profile.Arena.GetCurrentArena(), Config.Shared, 5, track);
			roomProperties[MultiplayerRoom.KEY_AI] = aiValues.Count;
			for (int i = 0; i < aiValues.Count; i++)
			{
				roomProperties[MultiplayerRoom.KEY_AI + i] = aiValues[i].Multiplayer.GetData();
			}

			RoomID roomId = new RoomID();
			roomProperties[MultiplayerRoom.KEY_ROOM_ID] = roomId.Id;
			roomOptions.customRoomProperties = roomProperties;

			awaitingRoomJoinResults.Add(resultOutput);
			PhotonNetwork.CreateRoom(roomName,roomOptions, lobby);
			// On timeout Unavailable is set and the coroutine exits the wait.
			DateTime timeout = DateTime.Now + Config.Shared.Settings.Multiplayer.photonConnectTimeout;
			while (awaitingRoomJoinResults.Contains(resultOutput)) {
				if (DateTime.Now > timeout) {// workaround since timed out connections via photon dont seem to cause exceptions in here
					resultOutput.Unavailable = true;
					yield break;
				}
				yield return null;
			
			}
		}
	}

	/// <summary>
	/// Always lists rooms of the Party lobby, joining it first when outside any lobby or in
	/// another; the lobby join is awaited without a timeout. Each room carries only name, maximum
	/// and player count.
	/// </summary>
	public IEnumerator GetRooms(MultiplayerRoomsResult result) {
		yield return ConnectTask();
		if (!PhotonNetwork.connectedAndReady)
		{
			Logger.WarnCh(LogChannels.Multiplayer, "Not connected. Cant view rooms");
			yield break;
		}
		TypedLobby lobby = new TypedLobby(RaceType.Party.ToString(), LobbyType.SqlLobby);

		if (!PhotonNetwork.insideLobby || PhotonNetwork.lobby.Name != lobby.Name) {
			Logger.Debug("Join Lobby " + RaceType.Party);
			PhotonNetwork.JoinLobby(lobby);
			while (!PhotonNetwork.insideLobby) {
				yield return null;
			}
		}

		RoomInfo[] roomInfos = PhotonNetwork.GetRoomList ();
		MultiplayerRoom[] rooms = new MultiplayerRoom[roomInfos.Length];
		for (int i = 0; i < roomInfos.Length; i++) {
			RoomInfo rinfo = roomInfos [i];
			MultiplayerRoom r = rooms [i] = new MultiplayerRoom (this, rinfo.name, rinfo.maxPlayers);
			r.PlayerCount = rinfo.playerCount;
		}
		result.Rooms = rooms;
	}

	/// <summary>
	/// Reading this refreshes room state first, so the getter can replace or clear _room and
	/// destroy the local sync object.
	/// </summary>
	public MultiplayerRoom Room {
		get {
			Update_RoomState ();
			return _room;
		}
	}

	public bool IsRoomOpen { 
		// Must be called inside a room; PhotonNetwork.room is null otherwise.
		get { return PhotonNetwork.room.open; }
	}
	public void CloseRoom() {
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.room.open = false;
		}
	}

	/// <summary>
	/// Rebuilds _room only when the room name changes, taking the player count at that moment;
	/// later player changes arrive through UpdateRoomPlayers from the connect and disconnect
	/// callbacks.
	/// </summary>
	void Update_RoomState () {
		if (PhotonNetwork.inRoom && PhotonNetwork.room != null) {

			var photonRoom = PhotonNetwork.room;
			if (this._room == null || photonRoom.name != this._room.Name) {
				
				this._room = new MultiplayerRoom(this, photonRoom.name, photonRoom.maxPlayers);
				this._room.PlayerCount = photonRoom.playerCount;

				// do in update too, since we cant trigger change player behaviour only onconnect
				// which screws up when we potentially change track later
				UpdateRoomPlayers();
			}

		} else {
			// Leaving a room drops the cached room and the local sync object.
			this._room = null;
			if (mySync) {
				Destroy(mySync.gameObject);
			}
		}
	}

	/// <summary>
	/// Binds the session's local profile to this protocol with Photon's local player ID; with write
	/// set it also publishes the loadout for the current multiplayer type.
	/// </summary>
	void UpdateRoomUserPlayer(bool write = false)
	{
		var selfPlayer = Session.Instance.Profile.Multiplayer;

		var photonSelfPlayer = PhotonNetwork.player;
		selfPlayer.Protocol = this;
		selfPlayer.CompetitorType = CompetitorType.localPlayer;
		selfPlayer.Id = photonSelfPlayer.ID;

		if (write)
		{
			var loadout = selfPlayer.GetLoadoutData(multiplayer.MultiplayerType);
			selfPlayer.WriteLoadout(loadout);
		}
	}

	/// <summary>
	/// Rebuilds the player array from Photon's list, reusing existing profiles by ID so their data
	/// is kept, and creating and reading profiles for new remote players. It reads Room, but _room
	/// already has the matching name by then, so the nested Update_RoomState does not rebuild
	/// again.
	/// </summary>
	void UpdateRoomPlayers()
	{
		var room = this.Room;
		
		if (room == null)
		{
			return;
		}

		var photonPlayers = PhotonNetwork.playerList;
		var numPlayers = photonPlayers.Length;
		var newList = new PlayerMultiplayer[numPlayers];
		var oldList = room.Players;
		for (int i = 0; i < photonPlayers.Length; i++)
		{
			var photonPlayer = photonPlayers[i];
			PlayerMultiplayer player;


			// for safety us local session for local.
			// its possible photonselfplayer refers to where you came from (takeover, steal)

			if (photonPlayer.isLocal &&
			    photonPlayer == PhotonNetwork.player)	// this is only really needed for private races at the moment. maybe helps when players join super sonic
			{
				player = Session.Instance.Profile.Multiplayer;
				UpdateRoomUserPlayer();
			}
			else
			{
				player = oldList.Find(p => p.Id == photonPlayer.ID);
				if (player == null)
				{
					player = new PlayerProfile().Multiplayer;
					player.Protocol = this;
					player.Id = photonPlayer.ID;
					player.CompetitorType = CompetitorType.remotePlayer;
					player.ReadFromProtocol();
				}
			}
			newList[i] = player;
		}

		// sanity check
		if (!newList.Contains(Session.Instance.Profile.Multiplayer))
		{
			// Fails hard when the local session profile is missing from the rebuilt list.
			throw new GameException(ErrorCodes.MultiplayerInvalidState, "User player not included in room's player list!?", null);
		}

		// deterministic ordering
		Array.Sort(newList,(p1,p2)=>p1.Id.CompareTo(p2.Id));

		room.Players = newList;

		// create / connect sync prefab
		if (!mySync)
		{
			// Created once per room; leaving the room destroys it so the next room creates a new
			// one.
			mySync = PhotonProtocolPlayerSync.CreateForSelf();
		}
	}

	/// <summary>
	/// Uses the current room when the names match, else the lobby list entry; returns defaultValue
	/// when the room or the key is missing.
	/// </summary>
	public object GetProperty(MultiplayerRoom room, string key, System.Object defaultValue = null)
	{
		RoomInfo current = PhotonNetwork.room;
		var roomInfo = current != null && current.name == room.Name ? current : PhotonNetwork.GetRoomList().Find(r => r.name == room.Name);
		object obj = null;
		if (roomInfo != null && roomInfo.customProperties.TryGetValue(key, out obj))
		{
			return obj;
		}

		return defaultValue;
	}
	/// <summary>
	/// A write from a non-master client is logged but still sent. It applies only when the target
	/// is the room we are in and is skipped otherwise.
	/// </summary>
	public void SetProperty(MultiplayerRoom room, string key, System.Object value)
	{
		if (!Session.Instance.Multiplayer.IsMasterClient)
		{
			Logger.ErrorCh(LogChannels.Multiplayer, ErrorCodes.MultiplayerInvalidState, "Writing to room custom property while not master client, key:" + key + ", value: " + value);
		}
		
		var currentRoom = PhotonNetwork.room;
		if (currentRoom != null && currentRoom.name == room.Name)
		{
			var hash = new ExitGames.Client.Photon.Hashtable();
			hash.Add(key, value);

			var webForward = false;
			currentRoom.SetCustomProperties(hash, null, webForward);
		}
	}
	
	/// <summary>
	/// Looks the player up by Photon ID; a missing player or key yields defaultValue.
	/// </summary>
	public object GetProperty(PlayerMultiplayer player, string key, System.Object defaultValue = null)
	{
		var photonPlayer = PhotonNetwork.playerList.Find(p => p.ID == player.Id);
		object obj;
		if (photonPlayer != null && photonPlayer.customProperties.TryGetValue(key, out obj))
		{
			return obj;
		}

		return defaultValue;
	}
	/// <summary>
	/// Only the local player's properties are written; a write for anyone else is logged and
	/// dropped.
	/// </summary>
	public void SetProperty(PlayerMultiplayer player, string key, System.Object value)
	{
		if (PhotonNetwork.player.ID != player.Id)
		{
			Logger.ErrorCh(LogChannels.Multiplayer, ErrorCodes.MultiplayerInvalidState, "Writing to other player's custom property target id:" + player.Id + ", my id: " + PhotonNetwork.player.ID + ", key: " + key + ", value: " + value );
			return;
		}

		var hash = new ExitGames.Client.Photon.Hashtable();
		hash.Add(key, value);

		var webForward = false;
		PhotonNetwork.player.SetCustomProperties(hash, null, webForward);
	}

	public void RecordStats() {
		NetworkPerformance.Record ();
	}

	public NetworkStats GetStats() {
		return NetworkPerformance.Log ("mark");
	}

	/// <summary>
	/// Clearing pending results first ends any JoinRoom or CreateRoom wait.
	/// </summary>
	public void Disconnect() {
		awaitingRoomJoinResults.Clear();

		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}
	}

	/// <summary>
	/// A failure at first connect and a drop during a session take different paths in
	/// ShowPhotonConnectionError.
	/// </summary>
	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		ShowPhotonConnectionError(cause, true);
	}

	public override void OnConnectionFail(DisconnectCause cause)
	{
		ShowPhotonConnectionError(cause, false);
	}

	public override void OnConnectedToMaster()
	{
		base.OnConnectedToMaster();

		this.serverTimeWrapper.Reset();

		Logger.InfoCh(LogChannels.Multiplayer, "OnConnectedToMaster " + PhotonNetwork.ServerAddress + " @ " + ServerTimeMs);
	}

	public override void OnJoinedLobby()
	{
		base.OnJoinedLobby();

		Logger.InfoCh(LogChannels.Multiplayer, "OnJoinedLobby " + PhotonNetwork.ServerAddress + " @ " + ServerTimeMs);
	}

	public override void OnDisconnectedFromPhoton()
	{
		Logger.InfoCh(LogChannels.Multiplayer, "OnDisconnectedFromPhoton");
	}

	/// <summary>
	/// Creation resolves pending requests as success; if OnJoinedRoom follows, the list is already
	/// empty and its second call changes nothing.
	/// </summary>
	public override void OnCreatedRoom()
	{
		base.OnCreatedRoom();

		this.serverTimeWrapper.Reset();

		Logger.InfoCh(LogChannels.Multiplayer, "OnCreatedRoom " + PhotonNetwork.ServerAddress + " @ " + ServerTimeMs);
		OnRoomJoinResult(true);
	}

	public override void OnJoinedRoom() {
		base.OnJoinedRoom ();

		this.serverTimeWrapper.Reset();

		Logger.InfoCh(LogChannels.Multiplayer, "OnJoinedRoom " + PhotonNetwork.ServerAddress + " @ " + ServerTimeMs);
		OnRoomJoinResult (true);
	}

	/// <summary>
	/// Each failure callback resolves every pending request as failed.
	/// </summary>
	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		base.OnPhotonJoinRoomFailed(codeAndMsg);
		OnRoomJoinResult (false);
	}

	public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		base.OnPhotonCreateRoomFailed(codeAndMsg);
		OnRoomJoinResult (false);
	}


	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		base.OnPhotonRandomJoinFailed(codeAndMsg);
		OnRoomJoinResult (false);
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer){
		base.OnPhotonPlayerConnected(newPlayer);
		UpdateRoomPlayers();
	}
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer){
		base.OnPhotonPlayerDisconnected(otherPlayer);
		UpdateRoomPlayers();
	}

	/// <summary>
	/// Only the player in element 0 is used; the updated keys are ignored and that player's whole
	/// profile is reread. It expects the player to be in the room's list already.
	/// </summary>
	public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		base.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps);
		var photonPlayer = playerAndUpdatedProps[0] as PhotonPlayer;
		var room = this.Room;
		if (room != null)
		{
			var player = room.Players.Find(p => p.Id == photonPlayer.ID);

			player.ReadFromProtocol();
		}
	}

	/// <summary>
	/// The same silence test HeartBeat uses: milliseconds since the last socket receive compared
	/// with photonConnectTimeoutMsecs.
	/// </summary>
	bool HasDisconnected()
	{
		// looks like we didnt even disconnect properly
		// tho we can still receive (weird) messages??
		int timeSinceLastReceive = SupportClass.GetTickCount() - PhotonNetwork.networkingPeer.TimestampOfLastSocketReceive;
		return timeSinceLastReceive > Config.Shared.Settings.Multiplayer.photonConnectTimeoutMsecs;
	}

	/// <summary>
	/// Order matters: connect, check for a pending request, leave any room, wait until back on the
	/// master server or silent too long, then publish the loadout. Failures return quietly, so
	/// callers recheck connectedAndReady.
	/// </summary>
	IEnumerator PreJoinOrCreateRoomTask()
	{
		yield return ConnectTask();
		if (!PhotonNetwork.connectedAndReady)
		{
			PhotonNetwork.Disconnect();
			Logger.DebugCh(LogChannels.Multiplayer, "connection failed");
			yield break;
		}

		if (awaitingRoomJoinResults.Count > 0)
		{
			Logger.Error(ErrorCodes.MultiplayerInvalidState, "Join/Create room already in progress");
			yield break;
		}

		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		// Leaving a room returns the client to the master server, where join and create requests
		// are sent.
		while(PhotonNetwork.Server != ServerConnection.MasterServer && !HasDisconnected()) {
			yield return null;
		}

		//! hack to allow allowing for forced connection loss (network hub)
		if (PhotonNetwork.connectedAndReady)
		{
			UpdateRoomUserPlayer(true);
		}

		Logger.DebugCh(LogChannels.Multiplayer, "preJoinOrCreateDone", PhotonNetwork.connectedAndReady);
	}

	/// <summary>
	/// Room state is refreshed before results are marked, so Room is ready when a waiting coroutine
	/// resumes.
	/// </summary>
	private void OnRoomJoinResult(bool success)
	{
		Update_RoomState ();
		foreach (var r in awaitingRoomJoinResults) {
			r.Success = success;
		}
		awaitingRoomJoinResults.Clear();
	}

	/// <summary>
	/// Master status only counts while in a room. On a change, AI syncs are destroyed and, when now
	/// master, one is created per AI player.
	/// </summary>
	void Update()
	{
		var isMaster = (this.Room != null) && IsMasterClient;
		if (wasMaster != isMaster)
		{
			wasMaster = isMaster;

			CleanAISyncs();

			if (isMaster)
			{
				// create ai sync prefabs
				var aiPlayers = this.Room.GetAiPlayers();
				foreach (var aiPlayer in aiPlayers)
				{
					aiSyncs.Add(PhotonProtocolPlayerSync.CreateForAI(aiPlayer));
				}
			}
		}
	}

	void CleanAISyncs()
	{
		foreach (var aiSync in aiSyncs)
		{
			if (aiSync)
			{
				PhotonNetwork.Destroy(aiSync.gameObject);
			}
		}
		aiSyncs.Clear();
	}

	/// <summary>
	/// Hands master status to the first of the other players, if any.
	/// </summary>
	public void DebugGiveUpMaster()
	{
		if (IsMasterClient && this.Room != null)
		{
			var others = PhotonNetwork.otherPlayers;
			if (others.Length > 0)
			{
				var nextMaster = others[0];
				Logger.InfoCh(LogChannels.Multiplayer, "Requesting to set master to "+ nextMaster.name +" (" + nextMaster.ID + ").");
				PhotonNetwork.SetMasterClient(nextMaster);
			}
			else
			{
				Logger.DebugCh(LogChannels.Multiplayer, "No other player in room.");
			}
		}
		else
		{
			Logger.DebugCh(LogChannels.Multiplayer, "Not master client or not in room.");
		}
	}

	/// <summary>
	/// Maps the cause to an error code. Causes flagged as errors are raised as an ErrorIncident
	/// mid-session and only logged at first connect; the rest, including unmapped causes with no
	/// code, go to the current state's OnDisconnected with that code or NotCritical. Example:
	/// TimeoutDisconnect passes MultiplayerClientTimeout to the state; MaxCcuReached mid-session
	/// raises an incident.
	/// </summary>
	void ShowPhotonConnectionError(DisconnectCause cause, bool atConnectionTime) {
		int? errCode = null;
		bool error = false;

		switch (cause) {
		case DisconnectCause.ExceptionOnConnect:
			errCode = ErrorCodes.MultiplayerExceptionOnConnect;
			break;
		case DisconnectCause.SecurityExceptionOnConnect:
			errCode = ErrorCodes.MultiplayerSecurityExceptionOnConnect;
			break;
		case DisconnectCause.TimeoutDisconnect:
			errCode = ErrorCodes.MultiplayerClientTimeout;
			break;
		case DisconnectCause.InternalReceiveException:
			errCode = ErrorCodes.MultiplayerInternalReceive;
			break;
		case DisconnectCause.DisconnectByServer:
			errCode = ErrorCodes.MultiplayerServerTimeout;
			break;
		case DisconnectCause.DisconnectByServerLogic:
			errCode = ErrorCodes.MultiplayerServerLogic;
			break;
		case DisconnectCause.DisconnectByServerUserLimit:
			errCode = ErrorCodes.MultiplayerServerUserLimit;
			error = true;
			break;
		case DisconnectCause.Exception:
			errCode = ErrorCodes.MultiplayerException;
			error = true;
			break;
		case DisconnectCause.InvalidRegion:
			errCode = ErrorCodes.MultiplayerInvalidRegion;
			error = true;
			break;
		case DisconnectCause.MaxCcuReached:
			errCode = ErrorCodes.MultiplayerMaxCcu;
			error = true;
			break;
		case DisconnectCause.InvalidAuthentication:
			errCode = ErrorCodes.MultiplayerAuthentication;
			error = true;
			break;
		case DisconnectCause.AuthenticationTicketExpired:
			errCode = ErrorCodes.MultiplayerAuthenticationExpired;
			error = true;
			break;
		}

		var showMessage = Lang.Tran("dialog-multiplayer-disconnected", "Could not connect to multiplayer server. Please check your internet connection.");
		var logMessage = "Photon connection " + cause + ", code: " + (int)cause + ", atConnectionTime = " + atConnectionTime;

		Logger.DebugCh(LogChannels.Multiplayer, logMessage);

		// can happen on first connect - eg airplane mode...
		if (error && errCode != null) {
			if (atConnectionTime)
			{
				// if not can cause infinite dialog spike if u return
				Logger.ErrorCh(LogChannels.Multiplayer, errCode.Value, "Connect error, playing offline", logMessage);
			}
			else
			{
				var ei = new ErrorIncident(errCode.Value, showMessage, logMessage);
				App.Instance.Errors.Throw(ei);
			}
		}
		else if (multiplayer.State != null) {
			multiplayer.State.OnDisconnected(errCode == null ? ErrorCodes.NotCritical : errCode.Value);
		}
	}
}
