using System;
using System.Collections;
using com.torvinex.cms.model;
using com.torvinex.orca.model;
using UnityEngine;

/// <summary>
/// The session's connection: logs in through the LoginManager, loads the player's profile from
/// the server (or, offline and mocked, from the device), starts multiplayer and goes to the main
/// menu. Every LoginResult ends here, in OnLoginResult.
/// </summary>
public class ConnectionProvider : IConnectionProvider
{
    private readonly OrcaComms comms;
    private readonly Multiplayer multiplayer;
    private Action<LoginResult> pendingLogin;

    public LoginManager LoginManager { get; private set; }

    /// <summary>
    /// True from the start of a login until the connection is lost or stopped.
    /// </summary>
    public bool HasConnection { get; private set; }

    public bool OfflineMode { get; private set; }

    public ConnectionProvider(OrcaComms comms, Multiplayer multiplayer)
    {
        this.comms = comms;
        this.multiplayer = multiplayer;
        // Offline until a login goes online, so multiplayer always has a protocol.
        multiplayer.Init(false);
        LoginManager = new LoginManager(this, AppConfig.EnvLogins, comms.UserService);
    }

    public void Start()
    {
        LoginManager.Login(OnLoginResult);
    }

    public void Pause()
    {
        comms.Pause();
    }

    public void Resume()
    {
        comms.Resume();
    }

    public void Stop()
    {
        pendingLogin = null;
        HasConnection = false;
        comms.Stop();
        multiplayer.Stop();
    }

    /// <summary>
    /// Connects to the given environment and logs in; the result says how it went.
    /// </summary>
    public void Connect(LoginConfig loginConfig, Action<LoginResult> loginCallback)
    {
        Logger.InfoCh(LogChannels.Comms, "Connecting to", loginConfig.environment, loginConfig.host, loginConfig.port);
        var net = comms.Config.NetConfig;
        net.host = loginConfig.host;
        net.port = loginConfig.port;
        net.useSsl = loginConfig.useSsl;
        HasConnection = true;
        pendingLogin = loginCallback;
        comms.Connect(() => Session.Instance.StartCoroutine(Authenticate(loginConfig.loginBy)), OnOffline);
    }

    private IEnumerator Authenticate(com.torvinex.rpc.userservice.LoginBy loginBy)
    {
        AuthResult auth = null;
        yield return LoginManager.Authenticate(loginBy, result => auth = result);

        switch (auth.code)
        {
            case AuthResult.Code.Ok:
                Finish(LoginResult.Online(auth.clide, auth.cinta));
                break;
            case AuthResult.Code.InMaintenance:
                Finish(LoginResult.InMaintenance);
                break;
            case AuthResult.Code.ForceUpgrade:
                Finish(LoginResult.ForceUpgrade(auth.versionInfo));
                break;
            default:
                Finish(LoginResult.NoConnection);
                break;
        }
    }

    /// <summary>
    /// Before the login ends, a lost connection is its result; after, the player is offered a
    /// restart.
    /// </summary>
    private void OnOffline()
    {
        HasConnection = false;
        if (pendingLogin != null)
        {
            Finish(LoginResult.NoConnection);
        }
        else
        {
            OrcaComms.RestartForDisconnection();
        }
    }

    private void Finish(LoginResult result)
    {
        var callback = pendingLogin;
        pendingLogin = null;
        if (callback != null)
        {
            callback(result);
        }
    }

    private void OnLoginResult(LoginResult result)
    {
        Logger.InfoCh(LogChannels.Comms, "Login result", result.code);
        OfflineMode = false;
        switch (result.code)
        {
            case LoginResult.Code.Online:
                // A tester who asked at dev login picks the A/B variants before the profile loads.
                if (DeviceSettings.OverrideABTests)
                {
                    PickABsDialog.Show(() => Session.Instance.StartCoroutine(LoadOnlineProfile()));
                }
                else
                {
                    Session.Instance.StartCoroutine(LoadOnlineProfile());
                }
                break;
            case LoginResult.Code.ShowDevLogin:
                DevLoginDialog.Show(LoginManager, OnLoginResult);
                break;
            case LoginResult.Code.OfflineMode:
                OfflineMode = true;
                DeviceSettings.OfflinePlay = true;
                StartWithDeviceProfile();
                break;
            case LoginResult.Code.Mock:
                comms.Mocked = true;
                StartWithDeviceProfile();
                break;
            case LoginResult.Code.InMaintenenace:
                AppInMaintenanceDialog.Show();
                break;
            case LoginResult.Code.ForceUpgrade:
                comms.ShowUpgrade(result.versionInfo);
                break;
            default:
                ShowNoServer();
                break;
        }
    }

    /// <summary>
    /// A device that played offline hands its profile to the server to reconcile; otherwise the
    /// server's profile is loaded, after its newer content.
    /// </summary>
    private IEnumerator LoadOnlineProfile()
    {
        if (DownloadsContent)
        {
            yield return comms.CmsManager.DownloadNewerContent();
        }

        UserProfileTO loaded;
        if (DeviceSettings.OfflinePlay && UserProfile.HasOffline)
        {
            var offline = new UserProfile();
            offline.Load();
            var reconcile = new ReconcileOfflinePlayCommand(offline.PopulateToTO());
            yield return comms.GameService.ExecuteCoroutine(reconcile);
            loaded = reconcile.LoadedProfile;
        }
        else
        {
            var sync = new SyncCommand();
            yield return comms.GameService.ExecuteCoroutine(sync);
            loaded = sync.LoadedProfile;
        }

        if (loaded == null)
        {
            ShowNoServer();
            yield break;
        }

        // The session has a profile only once it is loaded.
        var profile = Session.Instance.InitUserProfile();
        profile.PopulateFromTO(loaded);
        profile.Save();
        DeviceSettings.OfflinePlay = false;
        multiplayer.Init(true);
        Session.Instance.Scenes.GoToMainMenu();
    }

    private void StartWithDeviceProfile()
    {
        Session.Instance.InitUserProfile().Load();
        Session.Instance.Scenes.GoToMainMenu();
    }

    private void ShowNoServer()
    {
        var prefab = AssetLoader.LoadResource("ui/NoServerDialog") as GameObject;
        RootUI.Instance.AddDialogPrefab(prefab.GetComponent<NoServerDialog>());
    }

    /// <summary>
    /// The debug level: offline, straight into a race.
    /// </summary>
    public void StartOfflineLevel()
    {
        OfflineMode = true;
        Session.Instance.InitUserProfile().Load();
        Session.Instance.Scenes.GoToDebugRace();
    }

    /// <summary>
    /// The server's content replaces what the device holds, unless a tester keeps the device's
    /// (overriding A/B tests needs the server's).
    /// </summary>
    private static bool DownloadsContent
    {
        get { return !DeviceSettings.KeepMyCms || DeviceSettings.OverrideABTests; }
    }

    /// <summary>
    /// Asks the content service whether it holds newer content than the client; the callback
    /// gets the newer entries, and is not called when there are none. Offline, or keeping the
    /// device's content, there is nothing to ask.
    /// </summary>
    public Coroutine NewCMSAvailable(Action<CMSMetaInfo[]> onNewContent)
    {
        if (OfflineMode || !HasConnection || !DownloadsContent)
        {
            return null;
        }
        return Session.Instance.StartCoroutine(comms.CmsManager.FetchNewerContent(onNewContent));
    }
}
