using UnityEngine;


using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.diagnostic;
using com.torvinex.rpc.userservice;

namespace com.torvinex.rpc
{
    /// <summary>
    /// A service the receives general service messages.
    /// </summary>
    public interface IRpcServicesHandler
    {
        string AppVersion { get; }
        void OnNetworkConnected();
        void OnNetworkDisconnected();
        /// <summary>
        /// Fills the outgoing header before each request is sent.
        /// </summary>
        void PopulateClientServerHeader(ClientServerMessageHeader header);
        /// <summary>
        /// Inspects the header of each server reply. The bool result reports whether the reply is
        /// accepted.
        /// </summary>
        bool ReceiveServerClientHeader(ServerClientMessageHeader header);
        void ReceivedUnhandledError(RpcError error);
        void OnNetworkError(NetworkErrorType error);
    }


////////////////////////////////////////////////////////////////////////////
///
/// AUTH HANDLING
///
////////////////////////////////////////////////////////////////////////////
public enum AuthResponseStatus
{
    OK,
    NOT_AUTHORISED
}

    public class RpcServicesConfig
    {
        /// <summary>
        /// Pause and resume with the application.
        /// </summary>
        public bool AutoPauseResume;
        /// <summary>
        /// How long a pause may last before the connection is dropped.
        /// </summary>
        public float DefaultSecondsGivenToPause = 30f;
        /// <summary>
        /// Commands run their HandleMocked path and nothing is sent.
        /// </summary>
        public bool Mocked;
        public NetworkConfiguration NetConfig = new NetworkConfiguration();
    }

    public class AuthTicket
    {
        public string Cinta;
        public string Clide;
        public string Ticket;

        public override string ToString()
        {
            return "cinta " + Cinta + " clide " + Clide;
        }
    }

    /// <summary>
    /// Owns the connection to the gateway and the services that talk through it. Replies, errors
    /// and the services' Update run in this component's Update, on the main thread.
    /// </summary>
    public class RpcServices : MonoBehaviour
    {
        public RpcServicesConfig Config { get; private set; }
        public IRpcServicesHandler Handler { get; private set; }
        public AuthTicket Authentication { get; set; }
        public bool Paused { get; private set; }

        private readonly System.Collections.Generic.List<IRpcService> services = new System.Collections.Generic.List<IRpcService>();
        private NetworkClient client;
        private int nextCallId;
        private System.DateTime pausedAt;
        private float pauseSeconds;

        public static RpcServices Create(RpcServicesConfig config, IRpcServicesHandler handler, GameObject host)
        {
            var rpc = host.AddComponent<RpcServices>();
            rpc.Config = config;
            rpc.Handler = handler;
            return rpc;
        }

        /// <summary>
        /// True while a request waits for its reply.
        /// </summary>
        public bool Sending
        {
            get { return client != null && client.PendingCalls > 0; }
        }

        public void Register(IRpcService service)
        {
            service.Parent = this;
            services.Add(service);
        }

        public void Connect()
        {
            if (Config.Mocked)
            {
                Handler.OnNetworkConnected();
                return;
            }
            if (client == null)
            {
                client = new NetworkClient(Config.NetConfig);
                client.OnConnected = Handler.OnNetworkConnected;
                client.OnDisconnected = Handler.OnNetworkDisconnected;
                client.OnError = Handler.OnNetworkError;
            }
            client.Connect();
        }

        public ClientServerMessageHeader CreateClientServerHeader()
        {
            return new ClientServerMessageHeader();
        }

        /// <summary>
        /// Sends a message and calls back with its reply. A timeout of 0 or less takes the
        /// configured one; a call that fails or times out goes to onError.
        /// </summary>
        public INetworkCall Send(ClientServerMessageHeader header, byte[] payload, System.Action<NetworkResponse> callback, int timeoutMs, System.Action<NetworkErrorType> onError = null)
        {
            header.id = ++nextCallId;
            Handler.PopulateClientServerHeader(header);
            if (client == null)
            {
                Connect();
            }
            return client.Send(header, payload, callback, timeoutMs, onError);
        }

        /// <summary>
        /// Pauses the services. A negative time takes the configured one; a pause longer than it
        /// drops the connection, and Resume connects again.
        /// </summary>
        public void Pause(float seconds)
        {
            if (Paused)
            {
                return;
            }
            Paused = true;
            pausedAt = System.DateTime.UtcNow;
            pauseSeconds = seconds < 0f ? Config.DefaultSecondsGivenToPause : seconds;
            foreach (var service in services)
            {
                service.OnPause();
            }
        }

        public void Resume()
        {
            if (!Paused)
            {
                return;
            }
            Paused = false;
            if (client != null && (System.DateTime.UtcNow - pausedAt).TotalSeconds > pauseSeconds)
            {
                client.Disconnect();
                client.Connect();
            }
            foreach (var service in services)
            {
                service.OnResume();
            }
        }

        /// <summary>
        /// Gives the calls in flight up to the given seconds to be answered, then closes.
        /// </summary>
        public void Disconnect(float seconds)
        {
            if (client != null)
            {
                StartCoroutine(DisconnectWhenDone(client, seconds));
            }
        }

        private System.Collections.IEnumerator DisconnectWhenDone(NetworkClient closing, float seconds)
        {
            var until = System.DateTime.UtcNow.AddSeconds(seconds);
            while (closing.PendingCalls > 0 && System.DateTime.UtcNow < until)
            {
                yield return null;
            }
            closing.Disconnect();
        }

        private void Update()
        {
            if (client != null)
            {
                client.Poll();
            }
            foreach (var service in services)
            {
                service.Update();
            }
        }

        private void OnDestroy()
        {
            if (client != null)
            {
                client.Disconnect();
            }
        }
    }
}
