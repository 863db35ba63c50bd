/*
 * Sends user-service RPCs. Parent must be set before Execute. Execute wraps a command in a BaseReq
 * with a rising id, a timestamp and the app version, lets the command fill it, and builds the
 * transport header. In mocked mode the command answers itself. Otherwise the request is sent, and
 * the reply either sets the command's maintenance or upgrade flags or is decoded, checked by the
 * subclass and handed to the command. ExecuteCoroutine runs Execute inside a coroutine on Parent.
 */
namespace com.torvinex.rpc {
    using com.torvinex.network.proto;
    using com.torvinex.network;
    using com.torvinex.rpc.userservice;

    public abstract class AbstractUserService : IRpcService {


        public RpcServices Parent {
            get;
            set;
        }

        /// <summary>
        /// Counts per service instance; the pre-increment makes the first request id 1.
        /// </summary>
        private int rpcSequenceId = 0;

        protected AbstractUserService() {
        }

        public void OnResume() {
        }

        public void OnPause() {
        }

        public void Update() {
        }

        protected virtual void PopulateClientServerHeader(ClientServerMessageHeader header) {
            header.service = "userservice";
        }

        protected virtual bool ReceiveServerClientHeader(ServerClientMessageHeader header) {
            return Parent.Handler.ReceiveServerClientHeader(header);
        }

        protected virtual void PopulateRequestHeader(BaseReq header) {
            header.id = ++rpcSequenceId;
            header.timestamp = ServerTime.NowMs;
            header.appVersion = Parent.Handler.AppVersion;
        }

        protected abstract bool ReceivedResponseHeader(BaseResp header);

        public virtual void Execute(AbstractUserServiceCommand cmd) {
            BaseReq rpcReq = new BaseReq();
            cmd.Service = this;

            rpcReq.type = cmd.RpcType;
            PopulateRequestHeader(rpcReq);
            cmd.PopulateRequest(rpcReq);

            var header = Parent.CreateClientServerHeader();
            PopulateClientServerHeader(header);
            // ExecuteCoroutine waits while the call is pending or sent; a mocked call counts as
            // received, so it ends at once.
            if (Parent.Config.Mocked) {
                cmd.CallStatus = new MockedNetworkCall();
                cmd.HandleMocked();
                return;
            } else {
                // The reply callback checks gateway status first, so a maintenance or new-version
                // reply never reaches HandleResponse.
                cmd.CallStatus = Parent.Send(header, rpcReq.ToBytes(128), (networkResp) => {
                    if (networkResp.header.status == GatewayStatus.GW_STATUS_MAINTENANCE) {
                        cmd.InMaintenance = true;
                    } else if (networkResp.header.status == GatewayStatus.GW_STATUS_NEW_VERSION) {
                        cmd.ForceUpgrade = true;
                        cmd.NewVersionInfo = networkResp.header.newversion;
                    } else if (ReceiveServerClientHeader(networkResp.header) && networkResp.payload != null) {
                        var rpcResp = raksha.ProtoInput.FromBytes<BaseResp>(networkResp.payload, null);
                        if (ReceivedResponseHeader(rpcResp)) {
                            cmd.HandleResponse(rpcResp);
                        }
                    }
                }, (int)(cmd.CustomTimeoutSeconds * 1000));
            }
        }

        public UnityEngine.Coroutine ExecuteCoroutine(AbstractUserServiceCommand cmd) {
            cmd.Service = this;
            // The coroutine calls Execute itself, so this starts the send and then waits for the
            // call to finish.
            return Parent.StartCoroutine(cmd.CoroutineExecution(this.Execute));
        }

    }
}
