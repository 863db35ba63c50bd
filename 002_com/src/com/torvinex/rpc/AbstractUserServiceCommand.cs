/*
 * Holds the state of one user-service RPC. The service sets CallStatus and the maintenance and
 * upgrade fields. Subclasses supply RpcType, the request filling and the response handling.
 * HandleMocked must also be overridden for mocked mode, since the base throws.
 */
namespace com.torvinex.rpc {
    using System;
    using System.Collections;

    using com.torvinex.network;
    using com.torvinex.network.proto;
    using com.torvinex.rpc.userservice;

    public abstract class AbstractUserServiceCommand : INetworkCommand {

        /// <summary>
        /// True only once a call exists and its status is received.
        /// </summary>
        public bool HasReceived {
            get {
                return CallStatus != null && CallStatus.Status == NetworkCallStatus.CALL_STATUS_RECEIVED;
            }
        }

        public IRpcService Service { get; set; }

        public INetworkCall CallStatus { get; set; }

        public abstract ReqRepType RpcType { get; }

        /// <summary>
        /// Not virtual, and Execute reads it through this base type, so the send timeout it
        /// produces is 0 ms.
        /// </summary>
        public float CustomTimeoutSeconds {
            get {
                return 0f;
            }
        }

        public bool InMaintenance { get; set; }

        public bool ForceUpgrade { get; set; }

        public VersionInfoTO NewVersionInfo { get; set; }

        public abstract void PopulateRequest(BaseReq baseRequest);

        public abstract void HandleResponse(BaseResp response);

        /// <summary>
        /// Yields once per frame until the call is answered, failed or timed out.
        /// </summary>
        public virtual IEnumerator CoroutineExecution(Action<AbstractUserServiceCommand> executeMethod) {
            executeMethod(this);
            // A null CallStatus also waits; any status other than pending or sent ends the loop.
            while (CallStatus == null || CallStatus.Status == NetworkCallStatus.CALL_STATUS_PENDING || CallStatus.Status == NetworkCallStatus.CALL_STATUS_SENT) {
                yield return null;
            }
        }

        public virtual void HandleMocked() {
            // Throws for any command that has no override, naming the concrete type.
            throw new NotImplementedException(this.GetType().FullName + ".HandleMocked()");
        }
    }
}
