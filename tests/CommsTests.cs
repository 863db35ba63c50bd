using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using UnityEngine;
using Xunit;

public class CommsTests : IDisposable
{
    private class Handler : IRpcServicesHandler
    {
        public List<RpcError> Unhandled = new List<RpcError>();
        public List<NetworkErrorType> NetworkErrors = new List<NetworkErrorType>();

        public string AppVersion { get { return "test"; } }
        public void OnNetworkConnected() { }
        public void OnNetworkDisconnected() { }
        public void PopulateClientServerHeader(ClientServerMessageHeader header) { }
        public bool ReceiveServerClientHeader(ServerClientMessageHeader header) { return header.status == GatewayStatus.OK; }
        public void ReceivedUnhandledError(RpcError error) { Unhandled.Add(error); }
        public void OnNetworkError(NetworkErrorType error) { NetworkErrors.Add(error); }
    }

    private readonly GameServer server = new GameServer(0);
    private readonly Handler handler = new Handler();
    private readonly RpcServices services;
    private readonly CMSService cmsService = new CMSService();

    public CommsTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        server.Start();
        // The environment setting names the host; the test's server takes any free port.
        var login = AppConfig.EnvLogins.DefaultLogin;
        var config = new RpcServicesConfig { NetConfig = new NetworkConfiguration { host = login.host, useSsl = login.useSsl, port = server.Port, responseTimeout = 5000 } };
        services = RpcServices.Create(config, handler, new GameObject("Session"));
        services.Register(cmsService);
        services.Connect();
    }

    public void Dispose()
    {
        if (Session.Exists)
        {
            Session.Instance.Destroy();
        }
        server.Stop();
    }

    private void RunUntil(Func<bool> done)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < until)
        {
            Engine.RunFrame();
            System.Threading.Thread.Sleep(2);
        }
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void ServerErrorOfAnAuditReachesTheHandler()
    {
        cmsService.Queue(new AllocateAbTestsCommand(new com.torvinex.cms.model.ABTestUserAllocation[0]));
        RunUntil(() => handler.Unhandled.Count > 0);
        Assert.Equal(403, handler.Unhandled[0].code);
    }

    [Fact]
    public void SilentServerTimesOutAsAnErrorAndALoginToItEndsFailed()
    {
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        var config = new RpcServicesConfig { NetConfig = new NetworkConfiguration { host = "localhost", port = ((IPEndPoint)silent.LocalEndpoint).Port, responseTimeout = 100 } };
        var quiet = RpcServices.Create(config, handler, new GameObject("Quiet"));
        var cms = new CMSService();
        quiet.Register(cms);
        var users = new UserService();
        quiet.Register(users);
        var cmd = new GetAbTestsCommand();
        cms.Execute(cmd);
        AuthResult auth = null;
        quiet.StartCoroutine(new Authenticator(users).Login(LoginBy.CINTA, result => auth = result));
        RunUntil(() => cmd.IsDone && auth != null);
        silent.Stop();
        Assert.Equal(NetworkCallStatus.CALL_STATUS_TIMEOUT, cmd.CallStatus.Status);
        Assert.Equal(CommsErrorCodes.NetworkError, cmd.Error.code);
        Assert.Contains(NetworkErrorType.ResponseTimeout, handler.NetworkErrors);
        Assert.Equal(AuthResult.Code.Failed, auth.code);
    }

    /// <summary>
    /// Logs in through the session's own connection, as the game's start does.
    /// </summary>
    private Session OnlineSession()
    {
        var session = Session.Instance;
        LoginResult result = null;
        session.ConnectionProvider.Connect(new LoginConfig { environment = "test", loginBy = LoginBy.CINTA, host = "127.0.0.1", port = server.Port, useSsl = false }, r => result = r);
        RunUntil(() => result != null);
        Assert.Equal(LoginResult.Code.Online, result.code);
        return session;
    }

    [Fact]
    public void GameCommandGoesToTheServerAndItsResponseIsApplied()
    {
        var session = OnlineSession();
        var cmd = new OpenGachaCommand(Config.Shared.GetGachaBoxById(1));
        session.Comms.GameService.Execute(cmd);
        RunUntil(() => cmd.IsDone);
        Assert.Null(cmd.Error);
        Assert.NotEmpty(cmd.Rewards);
    }

    /// <summary>
    /// An audit makes its local change when queued, as its callers read the result at once (the
    /// conversion dialog's callback spends the converted coins); it goes out with the next batch.
    /// </summary>
    [Fact]
    public void QueuedAuditChangesTheProfileAtOnceAndGoesOutLater()
    {
        var session = OnlineSession();
        var profile = session.InitUserProfile();
        profile.Load();
        var resources = profile.Resources;
        int soft = resources.GetSoft();
        var cmd = new ConvertResourceCommand(profile, ResourceUtils.Create("premium", 5), ResourceUtils.Create("soft", 50));
        session.Comms.GameService.Queue(cmd);
        Assert.Equal(soft + 50, resources.GetSoft());
        Assert.Null(cmd.CallStatus);
        RunUntil(() => cmd.CallStatus != null && !session.Comms.Services.Sending);
    }
}
