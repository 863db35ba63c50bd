using System;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using raksha;
using UnityEngine;
using com.torvinex.orca.commands;
using raksha.network;
using com.torvinex.orca.config;

public class OrcaComms : INetworkLoggable, IRpcServicesHandler
{
    public RpcServicesConfig Config;
    public RpcServices Services { get; private set; }
    public UserService UserService { get; private set; }
    public GameService GameService { get; private set; }
    public CMSService CmsService { get; private set; }
    public CMSManager CmsManager { get; private set; }
    public bool CanPlayOffline = false;

    private System.Action _onConnected;
    private System.Action _onOffline;
    private bool shownUpgrade = false;
    private VersionInfoTO latestVersion;

    public void Start()
    {
        Config = DefaultRPCServicesConfig();
        Services = RpcServices.Create(Config, this, Session.Instance.gameObject);
        Services.Authentication = new AuthTicket();
        Services.Register(UserService = new UserService());
        Services.Register(CmsService = new CMSService());
        CmsManager = new CMSManager(CmsService);
        Services.Register(GameService = new GameService(CmsManager));

        shownUpgrade = false;
    }

    public string AppVersion
    {
        get
        {
            return "0.4.0.911";
        }
    }

    public bool Mocked
    {
        get { return Services.Config.Mocked; }
        set { Services.Config.Mocked = value; }
    }

    public void Connect(System.Action onConnected, System.Action onOffline)
    {
        _onConnected = onConnected;
        _onOffline = onOffline;
        Services.Connect();
    }

    public void Pause()
    {
        if (Services != null)
        {
            Services.Pause(-1f);
        }
    }

    public void Resume()
    {
        if (Services != null)
        {
            Services.Resume();
        }
    }

    public void Stop()
    {
        _onOffline = null;
        if (Services != null)
        {
            Services.Disconnect(1f);
        }
    }

    public void OnNetworkConnected()
    {
        Logger.InfoCh("comms", "OnNetworkConnected");
        if (_onConnected != null)
        {
            _onConnected();
        }
    }

    public void OnNetworkDisconnected()
    {
        Logger.InfoCh("comms", "OnNetworkDisconnected");
        if (_onOffline != null)
        {
            _onOffline();
        }
    }

    public void PopulateClientServerHeader(ClientServerMessageHeader header)
    {
    }

    public bool ReceiveServerClientHeader(ServerClientMessageHeader header)
    {
        latestVersion = header.newversion;
        if (header.status == GatewayStatus.OK)
        {
            return true;
        }
        else if (header.status == GatewayStatus.MAINTENANCE)
        {
            ShowMaintenance();
        }
        else if (header.status == GatewayStatus.UPGRADE)
        {
            ShowUpgrade(latestVersion);
        }
        else
        {
            App.Instance.Errors.Throw(new ErrorIncident((int)header.status, "Socket Error", null));
        }
        return false;
    }

    private void ShowMaintenance()
    {
        AppInMaintenanceDialog.Show();
    }

    public OrcaDialog ShowUpgradeIfRequired()
    {
        if ((latestVersion != null) && (!shownUpgrade))
        {
            return ShowUpgrade(latestVersion);
        }
        return null;
    }

    public OrcaDialog ShowUpgrade(VersionInfoTO version)
    {
        shownUpgrade = true;

        string url = version.appleUpgradeUrl;
#if !UNITY_IOS
        url = version.androidUpgradeUrl;
#endif

        if (version.forcedUpgrade)
        {
            return AppForcedUpgradeDialog.Show(url);
        }
        return AppOptionalUpgradeDialog.Show(url);
    }

    public void OnNetworkError(NetworkErrorType errorType)
    {
        // Ignore network disconnected errors
        if (errorType != NetworkErrorType.Disconnected)
        {
            App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.Network, "Server Code", errorType.ToString()));
        }
    }

    public void ReceivedUnhandledError(RpcError err)
    {
        App.Instance.Errors.Throw(new ErrorIncident(err.code, null, err.code+"-"+ err.message));
    }

    public void LogNetwork(string message)
    {
        Logger.LogCh("comms", message);
    }

    public void LogNetworkError(string message)
    {
        Logger.WarnCh("comms", message);
    }

    private RpcServicesConfig DefaultRPCServicesConfig()
    {
        RpcServicesConfig config = new RpcServicesConfig
        {
            AutoPauseResume = false,
            DefaultSecondsGivenToPause = 10000f,
            Mocked = false,
            NetConfig = new NetworkConfiguration
            {
                logger = this,
                connectionTimeout = 3000,
                responseTimeout = 6000,
            }
        };

        return config;
    }

    public static void RestartForDisconnection()
    {
        string friendlyMsg = Lang.Tran("dialog-disconnected", "Could not connect to server. Please check your internet connection.");

        App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.Disconnected, friendlyMsg, null)
        {
            FriendlyButtonText = Lang.Tran("dialog-disconnected-button-text", "Retry"),
            IsCritical = false,
            LogAsError = false,
        });
    }
}
