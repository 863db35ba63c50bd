// Stand-in for PUN classic's PhotonNetwork, with an in-process server for this one client.
// Connecting, the lobby and rooms work; no other client exists, so no room of anyone else is ever
// found (joins fail, the room list is empty), this client is master of the rooms it creates and no
// one else joins them. Only a test makes another client's room (listed in the lobby, never joined)
// or a lost connection. As in PUN, an operation is answered on the frame loop: each frame the
// PhotonMono object sends the callbacks due to every MonoBehaviour, by name.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    private const short GameDoesNotExist = 32758, NoRandomMatchFound = 32760;

    private static readonly Queue<Action> responses = new Queue<Action>();
    private static readonly List<GameObject> instantiated = new List<GameObject>();
    private static readonly List<RoomInfo> otherClientsRooms = new List<RoomInfo>();
    private static GameObject mono;
    private static ConnectionState state = ConnectionState.Disconnected;
    private static bool ready;
    private static bool offline;

    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static PhotonPeer networkingPeer = new PhotonPeer();
    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
    public static bool autoJoinLobby = true;
    public static bool isMessageQueueRunning = true;
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, -1, string.Empty);
    public static Room room { get; private set; }
    public static TypedLobby lobby { get; private set; } = new TypedLobby(string.Empty, LobbyType.Default);
    public static bool insideLobby { get; private set; }
    public static ServerConnection Server { get; private set; }

    public static ConnectionState connectionState { get { return state; } }
    public static bool connected { get { return state == ConnectionState.Connected; } }
    public static bool connecting { get { return state == ConnectionState.Connecting; } }
    public static bool connectedAndReady { get { return connected && ready; } }
    public static bool inRoom { get { return room != null; } }
    public static bool isMasterClient { get { return offline || inRoom; } }
    public static string ServerAddress { get { return connected ? "in-process" : "<not connected>"; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? new[] { player } : new PhotonPlayer[0]; } }
    public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }

    /// <summary>Milliseconds, 0 until connected. The server's clock runs with the frames, so runs repeat.</summary>
    public static int ServerTimestamp { get { return connected ? 1 + (int) (Time.realtimeSinceStartup * 1000f) : 0; } }

    /// <summary>Offline, the client is connected to no server, and its rooms are its own.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set {
            if (value == offline) {
                return;
            }
            if (value && state != ConnectionState.Disconnected) {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            LeftRoom(false);
            state = value ? ConnectionState.Connected : ConnectionState.Disconnected;
            Server = ServerConnection.MasterServer;
            ready = value;
            if (value) {
                Respond(() => Callback("OnConnectedToMaster"));
            }
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ConnectionState.Disconnected) {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = ConnectionState.Connecting;
        Respond(ToMaster);
        return true;
    }

    public static void Disconnect()
    {
        if (state == ConnectionState.Disconnected) {
            return;
        }
        state = ConnectionState.Disconnecting;
        ready = false;
        Respond(delegate {
            LeftRoom(true);
            offline = false;
            insideLobby = false;
            state = ConnectionState.Disconnected;
            Callback("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!OnMaster(null)) {
            return false;
        }
        lobby = typedLobby ?? new TypedLobby(string.Empty, LobbyType.Default);
        Respond(delegate {
            insideLobby = true;
            Callback("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>The rooms of other clients, listed to a client inside a lobby.</summary>
    public static RoomInfo[] GetRoomList() { return insideLobby ? otherClientsRooms.ToArray() : new RoomInfo[0]; }

    /// <summary>For a test: another client has made a room of this name.</summary>
    public static void AddOtherClientsRoom(string roomName, byte maxPlayers)
    {
        otherClientsRooms.Add(new RoomInfo(roomName, maxPlayers));
    }

    /// <summary>For a test: the connection is lost, and PUN's callbacks follow on the frame loop.</summary>
    public static void LoseConnection(DisconnectCause cause)
    {
        if (state != ConnectionState.Connected) {
            return;
        }
        ready = false;
        Respond(delegate {
            LeftRoom(true);
            insideLobby = false;
            state = ConnectionState.Disconnected;
            Callback("OnConnectionFail", cause);
            Callback("OnDisconnectedFromPhoton");
        });
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("CreateRoom")) {
            return false;
        }
        ready = false;
        Respond(() => EnterRoom(roomName ?? Guid.NewGuid().ToString(), roomOptions, true));
        return true;
    }

    /// <summary>Offline, this enters a new room of that name; online there is none to join.</summary>
    public static bool JoinRoom(string roomName)
    {
        return Join("JoinRoom", roomName, "OnPhotonJoinRoomFailed", new object[] { GameDoesNotExist, "Game does not exist" });
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        return Join("JoinRandomRoom", "offline room", "OnPhotonRandomJoinFailed", new object[] { NoRandomMatchFound, "No match found" });
    }

    public static bool LeaveRoom()
    {
        if (room == null) {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
            return false;
        }
        ready = false;
        Respond(delegate {
            LeftRoom(true);
            if (offline) {
                Server = ServerConnection.MasterServer;
                ready = true;
            }
            else {
                Respond(ToMaster);
            }
        });
        return true;
    }

    /// <summary>The only player in the room is this client, master already.</summary>
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer) { return inRoom && masterClientPlayer == player; }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    /// <summary>Loads the prefab from Resources; its PhotonViews get the data before OnPhotonInstantiate is sent.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!inRoom) {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionState: " + state);
            return null;
        }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null || prefab.GetComponent<PhotonView>() == null) {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It must be in a Resources folder and have a PhotonView.");
            return null;
        }
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (var view in go.GetComponentsInChildren<PhotonView>(true)) {
            view.instantiationData = data;
        }
        instantiated.Add(go);
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(player), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>Queues a response of the server: it runs on a later frame.</summary>
    internal static void Respond(Action response)
    {
        if (!mono) {
            mono = new GameObject("PhotonMono");
            mono.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(mono);
        }
        networkingPeer.Count(false);
        responses.Enqueue(response);
    }

    /// <summary>Sends a callback to every MonoBehaviour, as PUN's SendMonoMessage does.</summary>
    internal static void Callback(string name, object argument = null) { Engine.Broadcast(name, argument); }

    /// <summary>Runs the responses that were queued before this frame.</summary>
    internal static void Dispatch()
    {
        for (int due = responses.Count; due > 0 && isMessageQueueRunning; due--) {
            networkingPeer.Count(true);
            responses.Dequeue()();
        }
    }

    /// <summary>The PhotonMono object is gone, as when the application quits: the session ends.</summary>
    internal static void Quit()
    {
        responses.Clear();
        instantiated.Clear();
        otherClientsRooms.Clear();
        room = null;
        player = new PhotonPlayer(true, -1, string.Empty);
        insideLobby = offline = ready = false;
        state = ConnectionState.Disconnected;
    }

    private static void ToMaster()
    {
        if (state == ConnectionState.Disconnecting || state == ConnectionState.Disconnected) {
            return;
        }
        state = ConnectionState.Connected;
        Server = ServerConnection.MasterServer;
        ready = true;
        if (autoJoinLobby) {
            JoinLobby(lobby);
        }
        else {
            Callback("OnConnectedToMaster");
        }
    }

    private static bool OnMaster(string operation)
    {
        if (connectedAndReady && Server == ServerConnection.MasterServer) {
            return true;
        }
        if (operation != null) {
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        }
        return false;
    }

    private static bool Join(string operation, string offlineRoomName, string failed, object[] codeAndMsg)
    {
        if (!OnMaster(operation)) {
            return false;
        }
        ready = false;
        if (offline) {
            Respond(() => EnterRoom(offlineRoomName, new RoomOptions(), false));
        }
        else {
            Respond(delegate {
                ready = true;
                Callback(failed, codeAndMsg);
            });
        }
        return true;
    }

    private static void EnterRoom(string roomName, RoomOptions options, bool created)
    {
        if (!connected) {
            return;
        }
        room = new Room(roomName, options ?? new RoomOptions());
        player.ID = 1;
        Server = ServerConnection.GameServer;
        insideLobby = false;
        ready = true;
        if (created) {
            Callback("OnCreatedRoom");
        }
        Callback("OnJoinedRoom");
    }

    private static void LeftRoom(bool callback)
    {
        if (room == null) {
            return;
        }
        room = null;
        player.ID = -1;
        foreach (var go in instantiated) {
            UnityEngine.Object.Destroy(go);
        }
        instantiated.Clear();
        if (callback) {
            Callback("OnLeftRoom");
        }
    }
}

/// <summary>PUN's PhotonMono object: it dispatches the server's responses each frame.</summary>
internal class PhotonHandler : MonoBehaviour
{
    private void Update() { PhotonNetwork.Dispatch(); }

    private void OnDestroy() { PhotonNetwork.Quit(); }
}
