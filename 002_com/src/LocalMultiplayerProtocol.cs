/*
 * Runs a multiplayer session entirely in-process: the client always reports itself as connected
 * and as master, and time comes from the local clock. CreateRoom builds the only room this class
 * can enter and seats the profile's local player in it alone, since JoinRoom always fails. Room
 * properties live in a dictionary on each LocalMultiplayerRoom, and player properties live in
 * per-player LocalPlayerMultiplayer wrappers that are created on first access. Init must run
 * before CreateRoom, which reads the race type from the parent. Disconnect drops all rooms, player
 * wrappers and the current room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

/// <summary>
/// An extremely primitive multiplayer protocol implementation.
/// This is designed such that it can be used if the Photon server fails, or to ease testing.
/// </summary>
public class LocalMultiplayerProtocol : IMultiplayerProtocol
{
    /// <summary>
    /// Parent set by Init; CreateRoom reads its race type, so it fails with a null reference if
    /// Init was never called.
    /// </summary>
    private Multiplayer multiplayer;
    private LocalMultiplayerRoom room;

    /// <summary>
    /// Property holders for each player, added lazily by FindPlayer and emptied by Disconnect.
    /// </summary>
    private List<LocalPlayerMultiplayer> players = new List<LocalPlayerMultiplayer>();
    private List<LocalMultiplayerRoom> localRooms = new List<LocalMultiplayerRoom>();
    /// <summary>
    /// Seed for player ids; the pre-increment in CreateRoom makes the first id 1001.
    /// </summary>
    private int lastId = 1000;

    public LocalMultiplayerProtocol()
    {
    }

    public void Init(Multiplayer parent)
    {
        multiplayer = parent;
        Logger.DebugCh(LogChannels.Multiplayer, "Local", "Initialised");
    }

    private class LocalPlayerMultiplayer
    {
        public PlayerMultiplayer player;
        public Dictionary<string, object> Properties = new Dictionary<string, object>();

        public LocalPlayerMultiplayer(PlayerMultiplayer player)
        {
            this.player = player;
        }
    }

    private class LocalMultiplayerRoom : MultiplayerRoom
    {
        /// <summary>
        /// Cleared by CloseRoom and read by IsRoomOpen; it is never set back to true.
        /// </summary>
        public bool Open = true;
        public Dictionary<string, object> Properties = new Dictionary<string, object>();

        public LocalMultiplayerRoom(IMultiplayerProtocol p, string name, int maxPlayers)
            : base(p, name, maxPlayers)
        {

        }
    }

    public bool Connected
    { get { return true; } }

    public void Disconnect() 
    {
        localRooms.Clear();
        players.Clear();
        room = null;
    }

    public void Stop() 
    {
    }

    public bool IsMasterClient
    {
        get { return true; }
    }

    public long ServerTimeMs
    {
        get
        {
            // Uses the local machine clock in milliseconds, so it is only comparable within this
            // process.
            return DateUtils.DateTimeToUnixMs(DateTime.Now);
        }
    }

    public IEnumerator GetRooms(MultiplayerRoomsResult result)
    {
        // Enumerates the stored rooms directly and writes nothing into result.
        return localRooms.GetEnumerator();
    }

    public MultiplayerRoom Room
    {
        get { return room; }
    }
    
    public void CloseRoom() 
    {
        if (room != null)
        {
            room.Open = false;
        }
    }

    public bool IsRoomOpen
    {
        get
        {
           	// False whenever no room has been created or Disconnect has cleared it.
           	return room != null && room.Open;
        }
    }

    public IEnumerator JoinRoom(MultiplayerProtocolResult resultOutput, MultiplayerRoom room = null, int? lowerPower = null, int? upperPower = null, TrackTemplate track = null) 
    {
        // Waits one frame, then reports failure, because joining a room is not supported in this
        // protocol.
        yield return null;
        resultOutput.Success = false;
    }

    public IEnumerator CreateRoom(string roomName, MultiplayerProtocolResult resultOutput, TrackTemplate explicitTrack = null)
    {
        // Yield
        yield return null;

        // The arena is read even outside Arena races, because the track is picked for it below.
        var arena = Session.Instance.Profile.Arena.GetCurrentArena();
        int power = Session.Instance.Profile.Power;

        LocalMultiplayerRoom newRoom;

        if (multiplayer.MultiplayerType == RaceType.Arena)
        {
            newRoom = new LocalMultiplayerRoom(this, roomName, arena.maxPlayers);

            newRoom.Properties["C1"] = arena.id; // ARENA
            newRoom.Properties["C3"] = power;    // POWER
        }
        else
        {
            // Outside Arena races the cap comes from shared config and no arena or power keys are
            // written.
            newRoom = new LocalMultiplayerRoom(this, roomName, (int) Config.Shared.Settings.Multiplayer.maxPlayers);
        }
        newRoom.Properties["C0"] = multiplayer.MultiplayerType; // RACE TYPE

        TrackTemplate track = explicitTrack ?? MultiplayerRoom.PickNextTrack(null, arena);
        newRoom.Properties["C2"] = track.id; // TRACK

        newRoom.Properties["S"] = MultiplayerRoom.RoomState.Room;

        // The value 5 is passed to the generator, and the resulting count is stored under "ai"
        // with each profile under "ai0", "ai1" and so on, so readers loop over that count.
        List<PlayerProfile> aiValues = AiUtils.GenerateAiProfiles(Session.Instance.Profile.Power, Session.Instance.Profile.Arena.GetCurrentArena(), Config.Shared, 5, track);
        newRoom.Properties["ai"] = aiValues.Count;

        for (int i = 0; i < aiValues.Count; i++)
        {
            newRoom.Properties[string.Format("ai{0}", i)] = aiValues[i].Multiplayer.GetData();
        }

        newRoom.SetRandomRoomId();

        this.room = newRoom;
        Logger.DebugCh(LogChannels.Multiplayer, "Local", "Room Created");
        PlayerMultiplayer player = Session.Instance.Profile.Multiplayer;
        player.Protocol = this;
        player.CompetitorType = CompetitorType.localPlayer;
        // Each room creation gives the local player a new id, for example 1001 and then 1002.
        player.Id = ++lastId;

        player.WriteLoadout(player.GetLoadoutData(multiplayer.MultiplayerType));

        // The local player is the only entry, so the room always starts with one human.
        room.Players = new PlayerMultiplayer[1] { player };

        resultOutput.Success = true;
    }

    public object GetProperty(MultiplayerRoom room, string key, object defaultValue = null)
    {
        // Throws InvalidCastException for any room not created by this class.
        var multiplayerRoom = ((LocalMultiplayerRoom)room);

        object value = null;
        if (!multiplayerRoom.Properties.TryGetValue(key, out value))
        {
            return defaultValue;
        }

        return value;
    }

    public void SetProperty(MultiplayerRoom room, string key, object value)
    {
        var multiplayerRoom = ((LocalMultiplayerRoom)room);

        multiplayerRoom.Properties[key] = value;
    }

    public object GetProperty(PlayerMultiplayer player, string key, object defaultValue = null)
    {
        object value = null;
        // Reading also registers an unseen player, through FindPlayer.
        if (!FindPlayer(player).Properties.TryGetValue(key, out value))
        {
            return defaultValue;
        }

        return value;
    }

    private LocalPlayerMultiplayer FindPlayer(PlayerMultiplayer player)
    {
        // Matches wrappers with ==, then creates and stores a new empty wrapper on a miss, so
        // callers never get null.
        var multiplayer = players.Find(m => m.player == player);
        if (multiplayer == null)
        {
            players.Add(multiplayer = new LocalPlayerMultiplayer(player));
        }

        return multiplayer;
    }

    public void SetProperty(PlayerMultiplayer player, string key, object value)
    {
        FindPlayer(player).Properties[key] = value;
    }

    public void RecordStats()
    {
    }

    public NetworkStats GetStats()
    {
        // Always null, because this protocol does not record network statistics.
        return null;
    }
}
