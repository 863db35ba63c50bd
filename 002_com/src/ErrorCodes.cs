/// <summary>
/// Integer error codes in ranges: 0 means no error, -1 a Unity error, small positive values by
/// subsystem, 20 to 35 for multiplayer failures, then standalone codes at 300, 15000 and 21001.
/// </summary>
public static class ErrorCodes {
    /// <summary>
    /// Zero is success; UnityError is negative, so test against NotError rather than for a positive
    /// value.
    /// </summary>
    public const int NotError = 0;
    public const int UnityError = -1;

    public const int Config = 2;
    public const int EGL_Error = 3;
    public const int Audio = 4;
    public const int HardCrash = 5;
    public const int SessionError = 6;
    public const int WorldError = 7;
    public const int Network = 8;
    public const int SplineError = 9;
    public const int Multiplayer = 10;
    public const int AnimSequencer = 11;
    public const int UI = 12;
    public const int Mecanim = 13;
    public const int ResourceError = 14;
    public const int XpLevel = 15;
    public const int Stickers = 16;
    public const int ArenaProgress = 17;
    /// <summary>
    /// Multiplayer codes begin at 20; no constant here takes 18 or 19.
    /// </summary>
    public const int MultiplayerInvalidState = 20;
    public const int MultiplayerNotIncludedInRace = 21;
    public const int MultiplayerExceptionOnConnect = 22;
    public const int MultiplayerSecurityExceptionOnConnect = 23;
    public const int MultiplayerClientTimeout = 24;
    public const int MultiplayerInternalReceive = 25;
    public const int MultiplayerServerTimeout = 26;
    public const int MultiplayerServerLogic = 27;
    public const int MultiplayerServerUserLimit = 28;
    public const int MultiplayerException = 29;
    /// <summary>
    /// Numbering jumps from 29 to 31; no constant in this class takes 30.
    /// </summary>
    public const int MultiplayerInvalidRegion = 31;
    public const int MultiplayerMaxCcu = 32;
    public const int MultiplayerAuthentication = 33;
    public const int MultiplayerAuthenticationExpired = 34;
    public const int MultiplayerPhotonNotAvailable = 35;
    /// <summary>
    /// Login code, placed at 300, well clear of the subsystem and multiplayer ranges.
    /// </summary>
    public const int Comms_Login = 300;
    public const int Disconnected =  15000;      // Kart is surely disconnected and cannot recover. Intended to be user-facing.
    public const int NotCritical = 21001;     // An error has occured, but has no significance. 
}
