/*
 * Runs the online multiplayer flow end to end against a local GameServer, stepping the engine one
 * frame at a time until each expected state appears. The constructor resets the engine, points the
 * persistent data path at a fresh temp folder, starts the server and swaps the default login port
 * for the server's. Dispose destroys any session, restores the port and stops the server, so each
 * test gets its own server and saved data. OnlineSession and CreateParty bring a session online or
 * into a party through the calls the menus make. The facts then check state sequences, room
 * properties, dialogs and one KartSync round trip through a Photon stream.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using com.torvinex.orca;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;
using Xunit;

public class MultiplayerTests : System.IDisposable
{
    /// <summary>
    /// Built with 0; the port clients dial is read from server.Port only after Start, not taken
    /// from this argument.
    /// </summary>
    private readonly GameServer server = new GameServer(0);
    /// <summary>
    /// Holds the default login port from before the test, so Dispose can put it back in the shared
    /// AppConfig.
    /// </summary>
    private readonly int port;

    public MultiplayerTests()
    {
        Engine.Reset();
        // A new temp folder per test keeps one test's saved profile out of the next.
        Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
        server.Start();
        // Saved before it is overwritten below. Read afterwards, it would hold the test server's
        // port, and Dispose would leave that port in place.
        port = AppConfig.EnvLogins.DefaultLogin.port;
        AppConfig.EnvLogins.DefaultLogin.port = server.Port;
    }

    /// <summary>
    /// Destroys the session only when one exists, since the stream round-trip test never makes one.
    /// Then it restores the port and stops the server.
    /// </summary>
    public void Dispose()
    {
        if (Session.Exists) {
            Session.Instance.Destroy();
        }
        AppConfig.EnvLogins.DefaultLogin.port = port;
        server.Stop();
    }

    /// <summary>
    /// Steps the engine one frame at a time, sleeping a millisecond between frames, until done is
    /// true or ten seconds of wall-clock time pass. The final assert evaluates done again, so a
    /// condition met on the last frame still passes and one never met fails with "timed out".
    /// </summary>
    private static void RunUntil(System.Func<bool> done)
    {
        var until = System.DateTime.UtcNow.AddSeconds(10);
        while (!done() && System.DateTime.UtcNow < until) {
            Engine.RunFrame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "timed out");
    }

    /// <summary>Logs in as the game starts: online, multiplayer is started online once the profile is loaded.</summary>
    private static Session OnlineSession()
    {
        var session = Session.Instance;
        session.StartLoginFlow();
        // Login completes over many frames; the wait ends only once the multiplayer protocol has
        // become the Photon one.
        RunUntil(() => session.Multiplayer.Protocol is PhotonMultiplayerProtocol);
        return session;
    }

    [Fact]
    public void ArenaRaceMatchmakesAloneFillsWithAiAndTravelsToTheRace()
    {
        var session = OnlineSession();
        var states = new List<string>();
        // Records the type name of every new state, so the exact sequence the arena flow passes
        // through can be checked.
        session.Multiplayer.StateChanged += (now, before) => states.Add(now.GetType().Name);
        // The room scan time is cut to 200 ms so the search for an existing room ends quickly. The
        // old value is restored in finally even when the wait times out.
        var scan = Config.Shared.Settings.Multiplayer.scanForRoomMsecs;
        Config.Shared.Settings.Multiplayer.scanForRoomMsecs = 200;
        try {
            // As the race tab's race button does.
            session.Multiplayer.SetState<MultiplayerJoinArenaState>();
            RunUntil(() => session.Multiplayer.State is MultiplayerLoadoutState);
        }
        finally {
            Config.Shared.Settings.Multiplayer.scanForRoomMsecs = scan;
        }
        var room = session.Multiplayer.Room;
        Assert.Equal(MultiplayerRoom.RoomState.LoadOut, room.State);
        // Only the local player is in the room.
        Assert.Equal(new[] { session.Profile.Multiplayer }, room.Players);

        // As the loadout's ready button does. No one else comes: the race waits for the room to close.
        var loadout = (MultiplayerLoadoutState) session.Multiplayer.State;
        // One frame after readying, the state is still loadout, so readiness alone does not start
        // the race.
        loadout.SetUserReady(session.Profile.Multiplayer.GetLoadoutData(RaceType.Arena));
        Engine.RunFrame();
        Assert.IsType<MultiplayerLoadoutState>(session.Multiplayer.State);
        // The race begins only once server time has reached the room's close time, and by then the
        // protocol reports the room as closed.
        RunUntil(() => session.Multiplayer.State is MultiplayerInRaceState);
        Assert.True(session.Multiplayer.ServerTimeMs >= room.RoomCloseTime);
        Assert.False(session.Multiplayer.Protocol.IsRoomOpen);
        Assert.Equal(new[] { session.Profile.Multiplayer.Id }, room.PlayersIncludedInRace);
        // Exactly three state changes, in this order, with none repeated or skipped.
        Assert.Equal(new[] { "MultiplayerJoinArenaState", "MultiplayerLoadoutState", "MultiplayerInRaceState" }, states);

        // Waits for the race's world view, then checks that the Harbour scene was loaded for it.
        RunUntil(() => WorldView.Current != null);
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Harbour").isLoaded);
        // The race takes the one player and fills the other seats with the room's AI.
        var competitors = WorldSetup.CreateMultiplayerArenaSetup(session).Competitors;
        // maxPlayers is cast from its config type. With exactly one localPlayer among the
        // competitors, every other seat is filled by someone else.
        Assert.Equal((int) Config.Shared.Settings.Multiplayer.maxPlayers, competitors.Count);
        Assert.Single(competitors, c => c.Type == CompetitorType.localPlayer);
    }

    [Fact]
    public void RoomPropertiesAreSetAndReadUnderTheirKeys()
    {
        var session = OnlineSession();
        var protocol = session.Multiplayer.Protocol;
        // Set before CreateRoom, so the room is created as an Arena room, which the written
        // KEY_TYPE must then show.
        session.Multiplayer.MultiplayerType = RaceType.Arena;
        var result = new MultiplayerProtocolResult();
        // CreateRoom is a coroutine run on the session; the result object is polled frame by frame
        // until it reports success.
        session.StartCoroutine(protocol.CreateRoom(null, result, null));
        RunUntil(() => result.Success);

        // What the protocol wrote, as MultiplayerRoom reads it.
        var room = protocol.Room;
        // The raw property table the protocol wrote. Each check pairs a MultiplayerRoom property
        // with the entry under its key.
        var written = PhotonNetwork.room.customProperties;
        Assert.Equal(RaceType.Arena, written[MultiplayerRoom.KEY_TYPE]);
        Assert.Equal(session.Profile.Arena.GetCurrentArena().id, room.ArenaId);
        Assert.Equal(room.ArenaId, written[MultiplayerRoom.KEY_ARENA_ID]);
        Assert.Equal(session.Profile.Power, room.Power);
        Assert.Equal(room.Power, written[MultiplayerRoom.KEY_ROOM_POWER]);
        Assert.Equal(room.Track.id, written[MultiplayerRoom.KEY_TRACK_ID]);
        Assert.Equal(MultiplayerRoom.RoomState.Room, room.State);
        Assert.False(string.IsNullOrEmpty(room.RoomId));
        Assert.Equal(room.RoomId, written[MultiplayerRoom.KEY_ROOM_ID]);
        // The AI count and the numbered AI entries share a prefix but not a key.
        var ai = room.GetAiPlayers();
        // KEY_AI holds the number of AI players, while KEY_AI followed by an index holds that AI's
        // data. Reading ai[1] needs at least two AI players.
        Assert.Equal(ai.Length, written[MultiplayerRoom.KEY_AI]);
        Assert.Equal(ai[1].Multiplayer.GetData(), written[MultiplayerRoom.KEY_AI + 1]);

        // What MultiplayerRoom writes, under the protocol's keys.
        room.State = MultiplayerRoom.RoomState.LoadOut;
        Assert.Equal(MultiplayerRoom.RoomState.LoadOut, written[MultiplayerRoom.KEY_STATE]);
        room.Track = null;
        Assert.False(written.ContainsKey(MultiplayerRoom.KEY_TRACK_ID));
    }

    [Fact]
    public void KartSyncWrittenToAPhotonStreamReadsBackEqual()
    {
        // At least one field in each part of the snapshot is set, so a part the stream skipped
        // would read back as its default.
        var snapshot = new KartCheckpoint { timeMs = 12345L };
        snapshot.kartData.surface = TrackEntitySurfaceType.Water;
        snapshot.handlingData.vel = new Vector3(1f, 2f, 3f);
        snapshot.handlingData.throttle = 0.5f;
        snapshot.handlingData.fallOffCurrentNodeId = 7;
        snapshot.runnerData.nodeId = 3;
        snapshot.runnerData.travelledOnNode = 4.5f;
        snapshot.raceStateData.lap = 2;
        snapshot.weaponsData.weaponId = "wpn_missile";
        snapshot.weaponsData.lastFiredWeaponId = "wpn_boost";
        snapshot.weaponsData.lastFiredTime = 999L;
        snapshot.buffData.buffs = new List<ActiveBuff>();
        var sync = new KartSync { Throttle = 100, Steer = -20, WorldState = KartWorldState.MidRace, KartSnapshot = snapshot };

        // A writing PhotonStream collects the bytes, and its ToArray output seeds a reading
        // stream, so the round trip goes through Photon's encoding.
        var writer = new PhotonProtocolPlayerSync.PhotonStreamWrapper { stream = new PhotonStream(true, null) };
        sync.Serialize(writer);
        var reader = new PhotonProtocolPlayerSync.PhotonStreamWrapper { stream = new PhotonStream(false, writer.stream.ToArray()) };
        var read = KartSync.Deserialize(reader);

        // Throttle and Steer read back as shorts, so the expected tuple casts its values to short
        // for the tuple comparison to match.
        Assert.Equal(((short) 100, (short) -20, KartWorldState.MidRace), (read.Throttle, read.Steer, read.WorldState));
        Assert.Equal(TrackEntitySurfaceType.Water, read.KartSnapshot.kartData.surface);
        Assert.Equal(snapshot.handlingData, read.KartSnapshot.handlingData);
        Assert.Equal(snapshot.runnerData, read.KartSnapshot.runnerData);
        Assert.Equal(snapshot.raceStateData, read.KartSnapshot.raceStateData);
        Assert.Equal(snapshot.weaponsData, read.KartSnapshot.weaponsData);
        // Written again, the read sync gives the same stream.
        var again = new PhotonProtocolPlayerSync.PhotonStreamWrapper { stream = new PhotonStream(true, null) };
        // Writing the read sync again and comparing bytes catches fields that are read but not
        // written back, or written in another order.
        read.Serialize(again);
        Assert.Equal(writer.stream.ToArray(), again.stream.ToArray());
    }

    /// <summary>
    /// Configures MultiplayerCreateRoomState through a callback with the room name and Party type.
    /// It then waits for the lobby room state and returns it so the caller can ready up.
    /// </summary>
    private static MultiplayerLobbyRoomState CreateParty(Session session, string name)
    {
        // As the lobby's create-party dialog does.
        session.Multiplayer.SetState<MultiplayerCreateRoomState>(state => {
            state.RoomName = name;
            state.Type = RaceType.Party;
        });
        RunUntil(() => session.Multiplayer.State is MultiplayerLobbyRoomState);
        return (MultiplayerLobbyRoomState) session.Multiplayer.State;
    }

    [Fact]
    public void PartyIsCreatedReadiedAndLeft()
    {
        var session = OnlineSession();
        var lobby = CreateParty(session, "Ann-room");
        var me = session.Profile.Multiplayer;
        Assert.Equal("Ann-room", session.Multiplayer.Room.Name);
        Assert.Equal(new[] { me }, session.Multiplayer.Players);
        // The creator joins its own party and is in the room.
        Assert.Equal(PlayerMultiplayer.PlayerState.InRoom, me.State);

        // As the room's ready button does: everyone is ready, so the master moves the party to its loadout.
        lobby.SetUserReady();
        RunUntil(() => session.Multiplayer.State is MultiplayerLoadoutState);
        Assert.Equal(MultiplayerRoom.RoomState.LoadOut, session.Multiplayer.Room.State);

        // As the loadout's home button does.
        session.Multiplayer.ExitRoom();
        // ExitRoom makes the state inactive at once. The Photon disconnect arrives over later
        // frames, and the room and player state are checked only after it.
        Assert.IsType<MultiplayerInactiveState>(session.Multiplayer.State);
        RunUntil(() => PhotonNetwork.connectionState == ConnectionState.Disconnected);
        Assert.Null(session.Multiplayer.Room);
        Assert.Equal(PlayerMultiplayer.PlayerState.Unknown, me.State);
    }

    [Fact]
    public void NextPartyTrackIsTheLastOneAgainWhenTheArenasOtherTrackIsHidden()
    {
        var shown = Config.Shared.GetTrackDatabaseById("track_harbour");
        var arena = new ArenaTemplate { tracks = new[] { shown, new TrackTemplate { id = "hidden", visible = false } } };
        // With the arena's other track hidden, the next track is the one just raced; Assert.Same
        // requires the very same template object.
        Assert.Same(shown, MultiplayerRoom.PickNextTrack(shown, arena));
    }

    [Fact]
    public void PartyWhoseNameIsTakenShowsTheRoomExistsDialog()
    {
        var session = OnlineSession();
        // Registers a room under this name as if another client had made it, so the name is
        // already taken.
        PhotonNetwork.AddOtherClientsRoom("Ann-room", 6);
        // The lobby lists the party rooms, as the lobby menu asks for them.
        var rooms = new MultiplayerRoomsResult();
        // GetRooms is a coroutine; Rooms stays null until it has filled the list.
        session.StartCoroutine(session.Multiplayer.Protocol.GetRooms(rooms));
        RunUntil(() => rooms.Rooms != null);
        Assert.Equal("Ann-room", Assert.Single(rooms.Rooms).Name);

        session.Multiplayer.SetState<MultiplayerCreateRoomState>(state => {
            state.RoomName = "Ann-room";
            state.Type = RaceType.Party;
        });
        // Creating a party under the taken name ends on a generic character dialog instead of a
        // lobby room state.
        RunUntil(() => RootUI.Instance.Dialogs.Top is GenericCharacterDialog);

        var dialog = (GenericCharacterDialog) RootUI.Instance.Dialogs.Top;
        Assert.Equal("Room already exists.", dialog.Message.text);
        Assert.IsType<MultiplayerInactiveState>(session.Multiplayer.State);
        Assert.Null(session.Multiplayer.Room);
    }

    [Fact]
    public void DisconnectInARoomRestartsTheGameToShowItsError()
    {
        var session = OnlineSession();
        CreateParty(session, "Ann-room");

        // Drops the Photon connection with a timeout cause. The wait relies on the session's bool
        // conversion, which turns false once the restart has destroyed it.
        PhotonNetwork.LoseConnection(DisconnectCause.TimeoutDisconnect);
        RunUntil(() => !session);

        // The restart stopped the session and its multiplayer; the first scene shows the error, whose button restarts again.
        Assert.IsType<MultiplayerInactiveState>(session.Multiplayer.State);
        RunUntil(() => RootUI.Instance.Dialogs.Top is GenericCharacterDialog);
        var dialog = (GenericCharacterDialog) RootUI.Instance.Dialogs.Top;
        Assert.Equal("Could not connect to server. Please check your internet connection.", dialog.Message.text);
    }
}
