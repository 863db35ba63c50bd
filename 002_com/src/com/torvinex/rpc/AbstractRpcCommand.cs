namespace raksha.network {
    using System;
    using System.Collections;

    using com.torvinex.network;
    using com.torvinex.rpc;

    /// <summary>
    /// Base of the fire-and-forget commands: the request is filled when its batch is built, also
    /// in mocked mode, and no reply body is read.
    /// </summary>
    public abstract class AbstractAuditCommand<TReq> : IAuditCommand
        where TReq : ProtoItem, new() {

        public IRpcService Service { get; set; }

        public INetworkCall CallStatus { get; set; }

        public abstract int RpcTypeCode { get; }

        public virtual float CustomTimeoutSeconds {
            get { return float.NaN; }
        }

        protected abstract void PopulateRequest(TReq request);

        public ProtoItem GetRequestBody() {
            var request = new TReq();
            PopulateRequest(request);
            return request;
        }

        /// <summary>
        /// An audit has nothing to answer, so by default a mocked one does nothing more.
        /// </summary>
        public virtual void HandleMocked() {
        }
    }

    /// <summary>
    /// Base of the commands that wait for a reply: the body is read as TResp and handed to
    /// HandleResponse; an error goes to ReceivedError.
    /// </summary>
    public abstract class AbstractRpcCommand<TReq, TResp> : AbstractAuditCommand<TReq>, IRpcCommand
        where TReq : ProtoItem, new()
        where TResp : ProtoItem {

        public RpcError Error { get; private set; }

        /// <summary>
        /// Answered, failed or timed out.
        /// </summary>
        public bool IsDone {
            get {
                return CallStatus != null && CallStatus.Status != NetworkCallStatus.CALL_STATUS_PENDING && CallStatus.Status != NetworkCallStatus.CALL_STATUS_SENT;
            }
        }

        protected abstract void HandleResponse(TResp response);

        public void ReceivedResponseBody(byte[] bytes) {
            HandleResponse((TResp)ProtoInput.FromBytes(bytes, typeof(TResp)));
        }

        /// <summary>
        /// Keeps the error; returning false leaves it to the services handler.
        /// </summary>
        public virtual bool ReceivedError(RpcError error) {
            Error = error;
            return false;
        }

        public virtual IEnumerator CoroutineExecution(Action<IRpcCommand> executeMethod) {
            executeMethod(this);
            while (!IsDone) {
                yield return null;
            }
        }

        /// <summary>
        /// Commands used in mocked mode must override this or they throw.
        /// </summary>
        public override void HandleMocked() {
            throw new NotImplementedException(this.GetType().FullName + ".HandleMocked()");
        }
    }
}
