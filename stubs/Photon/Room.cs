// Stand-in for PUN classic's PhotonPlayer, RoomInfo, Room, RoomOptions, TypedLobby, ServerSettings
// and DisconnectCause. Custom properties are set at once; the change callback follows on the
// frame loop, as the server's echo does in PUN.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public readonly bool isLocal;

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    /// <summary>The actor number in the room; -1 outside one.</summary>
    public int ID { get; internal set; }

    public string name { get; set; }

    public Hashtable customProperties { get; } = new Hashtable();

    /// <summary>A null value removes its key. The expected values are not checked: no one else changes them.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        customProperties.Merge(propertiesToSet);
        if (PhotonNetwork.inRoom && isLocal) {
            PhotonNetwork.Respond(() => PhotonNetwork.Callback("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet }));
        }
    }
}

public class RoomInfo
{
    protected RoomInfo() { }

    internal RoomInfo(string roomName, byte maxPlayers)
    {
        name = roomName;
        this.maxPlayers = maxPlayers;
        playerCount = 1;
        open = true;
    }

    public Hashtable customProperties { get; } = new Hashtable();
    public string name { get; protected set; }
    public int playerCount { get; protected set; }
    public byte maxPlayers { get; protected set; }
    public bool open { get; protected set; }
}

public class Room : RoomInfo
{
    internal Room(string roomName, RoomOptions options)
    {
        name = roomName;
        open = true;
        playerCount = 1;
        maxPlayers = options.maxPlayers;
        customProperties.Merge(options.customRoomProperties);
    }

    public new bool open { get { return base.open; } set { base.open = value; } }

    /// <summary>A null value removes its key. The expected values are not checked: no one else changes them.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        customProperties.Merge(propertiesToSet);
        PhotonNetwork.Respond(() => PhotonNetwork.Callback("OnPhotonCustomRoomPropertiesChanged", propertiesToSet));
    }
}

public class RoomOptions
{
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
    public string Name;

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
    }
}

/// <summary>Where to connect: kept, but every setting reaches the same in-process server.</summary>
public class ServerSettings
{
    public enum HostingOption { NotSet = 0, PhotonCloud = 1, SelfHosted = 2, BestRegion = 4 }

    public HostingOption HostType;
    public CloudRegionCode PreferredRegion;
    public ConnectionProtocol Protocol;
    public string ServerAddress;
}

public enum DisconnectCause
{
    SecurityExceptionOnConnect = 1022,
    ExceptionOnConnect = 1023,
    Exception = 1026,
    InternalReceiveException = 1039,
    TimeoutDisconnect = 1040,
    DisconnectByServer = 1041,
    DisconnectByServerUserLimit = 1042,
    DisconnectByServerLogic = 1043,
    AuthenticationTicketExpired = 32753,
    InvalidRegion = 32756,
    MaxCcuReached = 32757,
    InvalidAuthentication = 32767,
}
