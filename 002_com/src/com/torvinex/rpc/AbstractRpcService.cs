/*
 * Batches audit and rpc commands into one BatchRequest per send, with the header types and their
 * contents supplied by subclasses. Queue builds each request at once and holds it; Execute sends
 * everything queued plus its own command; Update and Flush send the queue alone. Send records
 * which command owns each request id and hands the batch to Parent.Send. Received routes each
 * reply back to its command by that id, and Failed reports a network failure to every rpc command
 * in the batch. When the config is mocked, commands run locally and nothing is sent.
 */
namespace com.torvinex.rpc {
    using System.Collections.Generic;

    using com.torvinex.network;
    using com.torvinex.network.proto;
    using raksha;

    /// <summary>
    /// Base for batched services. An audit fills its request when queued, as its local change
    /// happens there and callers read the result at once; it waits in the queue and goes out with
    /// the next batch: on Flush, with the next executed command, or at the next Update. Each
    /// request carries its own header, filled before and after the command fills its body.
    /// Replies are matched to their commands by request id.
    /// </summary>
    public abstract class AbstractRpcService<TBatchReqHdr, TBatchRespHdr, TReqHdr, TRespHdr> : IRpcService
        where TBatchReqHdr : ProtoItem, new()
        where TBatchRespHdr : ProtoItem, new()
        where TReqHdr : ProtoItem, new()
        where TRespHdr : ProtoItem, new()
    {
        /// <summary>
        /// Must be set before Update, Queue, Execute or Flush is used, as all of them dereference
        /// it.
        /// </summary>
        public RpcServices Parent { get; set; }

        /// <summary>
        /// Each command paired with its already-built request, in queue order; cleared whenever its
        /// contents are handed to Send.
        /// </summary>
        private readonly List<KeyValuePair<IAuditCommand, Request>> queued = new List<KeyValuePair<IAuditCommand, Request>>();
        /// <summary>
        /// Pre-incremented in PopulateBatchRequest, so the first batch id is 1; the counter is per
        /// instance.
        /// </summary>
        private int batchSequenceId = 0;
        /// <summary>
        /// Pre-incremented in Build, so request ids are 1, 2, 3 and so on within this instance.
        /// Received depends on them being unique to match replies.
        /// </summary>
        private int requestSequenceId = 0;

        public abstract string ServiceName { get; }

        protected abstract void PopulateBatchRequestHeader(TBatchReqHdr header);

        /// <summary>
        /// Returning false drops every response in the batch.
        /// </summary>
        protected abstract bool ReceivedBatchResponseHeader(TBatchRespHdr header);

        protected abstract void PopulatePreRequestHeader(TReqHdr header);

        protected abstract void PopulatePostRequestHeader(TReqHdr header);

        /// <summary>
        /// Returning false skips only that one response.
        /// </summary>
        protected abstract bool ReceivedResponseHeader(TRespHdr header);

        public virtual void OnResume() {
        }

        public virtual void OnPause() {
        }

        public virtual void Update() {
            // While Parent.Paused is true, queued audits stay held and are sent on a later Update.
            if (queued.Count > 0 && !Parent.Paused) {
                Flush();
            }
        }

        /// <summary>
        /// Mocked audits run their HandleMocked at once.
        /// </summary>
        public virtual void Queue(IAuditCommand cmd) {
            cmd.Service = this;
            // In mocked mode the command is not queued, so a later Flush will not include it.
            if (Parent.Config.Mocked) {
                RunMocked(cmd);
                return;
            }
            // Build fills the request body now, not at send time.
            queued.Add(Build(cmd));
        }

        public virtual void Execute(IRpcCommand cmd) {
            cmd.Service = this;
            if (Parent.Config.Mocked) {
                RunMocked(cmd);
                return;
            }
            // The queue is copied and then cleared, so earlier audits come first in the batch and
            // this command comes last.
            var commands = new List<KeyValuePair<IAuditCommand, Request>>(queued);
            queued.Clear();
            commands.Add(Build(cmd));
            // The command's own timeout applies to the whole batch, queued audits included.
            Send(commands, cmd.CustomTimeoutSeconds);
        }

        /// <summary>
        /// A mocked command still fills its request, as the local state changes there, but
        /// nothing is sent.
        /// </summary>
        private void RunMocked(IAuditCommand cmd) {
            // The body is built only for its side effects and then thrown away.
            cmd.GetRequestBody();
            cmd.CallStatus = new MockedNetworkCall();
            cmd.HandleMocked();
        }

        public UnityEngine.Coroutine ExecuteCoroutine(IRpcCommand cmd) {
            cmd.Service = this;
            // Execute is passed as the delegate the coroutine uses to send the command.
            return Parent.StartCoroutine(cmd.CoroutineExecution(this.Execute));
        }

        /// <summary>
        /// Sends the queued audits now.
        /// </summary>
        public void Flush() {
            // An empty queue sends nothing, so no batch id is used up.
            if (queued.Count == 0) {
                return;
            }
            var commands = new List<KeyValuePair<IAuditCommand, Request>>(queued);
            queued.Clear();
            // NaN marks the case with no custom timeout; Send turns it into 0 ms.
            Send(commands, float.NaN);
        }

        public virtual void PopulateBatchRequest(BatchRequest batch) {
            // The id increments on every send, failed sends included.
            batch.id = ++batchSequenceId;
            batch.timestamp = ServerTime.NowMs;
            batch.clientVersion = Parent.Handler.AppVersion;
            // A ticket is attached only when authentication exists and holds one.
            if (Parent.Authentication != null && Parent.Authentication.Ticket != null) {
                batch.authenticationTicket = Parent.Authentication.Ticket;
            }
            var header = new TBatchReqHdr();
            PopulateBatchRequestHeader(header);
            // The subclass header is serialised into bytes inside the batch.
            batch.batchHeader = header.ToBytes();
        }

        private KeyValuePair<IAuditCommand, Request> Build(IAuditCommand cmd) {
            // The order is pre-header, then body, then post-header, so the post step sees any
            // state the command changed while building its body.
            var header = new TReqHdr();
            PopulatePreRequestHeader(header);
            var body = cmd.GetRequestBody();
            PopulatePostRequestHeader(header);
            // The request id is assigned here, at build time, so ids follow queue order.
            return new KeyValuePair<IAuditCommand, Request>(cmd, new Request { id = ++requestSequenceId, header = header.ToBytes(), rpcType = cmd.RpcTypeCode, body = body.ToBytes() });
        }

        private void Send(List<KeyValuePair<IAuditCommand, Request>> commands, float timeoutSeconds) {
            var batch = new BatchRequest();
            var requests = new Request[commands.Count];
            // The map is captured by the callbacks below, so each batch keeps its own routing.
            var byId = new Dictionary<int, IAuditCommand>();
            for (int i = 0; i < commands.Count; i++) {
                requests[i] = commands[i].Value;
                byId[requests[i].id] = commands[i].Key;
            }
            batch.requests = requests;
            PopulateBatchRequest(batch);

            var netHeader = Parent.CreateClientServerHeader();
            netHeader.service = ServiceName;
            // For example, 2.5 seconds becomes 2500 ms, and NaN becomes 0.
            int timeoutMs = float.IsNaN(timeoutSeconds) ? 0 : (int)(timeoutSeconds * 1000);
            var call = Parent.Send(netHeader, batch.ToBytes(), (networkResp) => Received(networkResp, byId), timeoutMs,
                (error) => Failed(error, byId.Values));
            // Every command in the batch gets the same call object as its status.
            foreach (var cmd in commands) {
                cmd.Key.CallStatus = call;
            }
        }

        private void Received(NetworkResponse networkResp, Dictionary<int, IAuditCommand> byId) {
            // If the handler rejects the header, no command receives anything.
            if (!Parent.Handler.ReceiveServerClientHeader(networkResp.header)) {
                return;
            }
            var batch = ProtoInput.FromBytes<BatchResponse>(networkResp.payload);
            // A serverTime of 0 means the reply carried no time, so no sync happens.
            if (batch.serverTime != 0L) {
                ServerTime.Sync(batch.serverTime);
            }
            // A batch-level error goes to every command, and per-response processing is skipped.
            if (batch.error != null) {
                foreach (var cmd in byId.Values) {
                    Error(cmd, batch.error);
                }
                return;
            }
            if (batch.batchHeader != null && !ReceivedBatchResponseHeader(ProtoInput.FromBytes<TBatchRespHdr>(batch.batchHeader))) {
                return;
            }
            foreach (var response in batch.responses) {
                IAuditCommand cmd;
                // Responses with unknown ids are ignored; a command with no response gets no
                // callback.
                if (!byId.TryGetValue(response.id, out cmd)) {
                    continue;
                }
                if (response.header != null && !ReceivedResponseHeader(ProtoInput.FromBytes<TRespHdr>(response.header))) {
                    continue;
                }
                if (response.error != null) {
                    // An audit that is not an IRpcCommand gets nothing on success, and neither
                    // does an rpc command whose reply has a null body.
                    Error(cmd, response.error);
                } else if (cmd is IRpcCommand && response.body != null) {
                    ((IRpcCommand)cmd).ReceivedResponseBody(response.body);
                }
            }
        }

        private void Failed(NetworkErrorType error, IEnumerable<IAuditCommand> commands) {
            // The error code is always NetworkError, with the error type's name as its message.
            var rpcError = new RpcError { code = CommsErrorCodes.NetworkError, message = error.ToString() };
            foreach (var cmd in commands) {
                var rpc = cmd as IRpcCommand;
                // Audit-only commands are not told of a failure, and a false return from
                // ReceivedError is ignored here, unlike in Error.
                if (rpc != null) {
                    rpc.ReceivedError(rpcError);
                }
            }
        }

        /// <summary>
        /// An error goes to its command first; one that no command handles goes to the handler.
        /// </summary>
        private void Error(IAuditCommand cmd, RpcError error) {
            var rpc = cmd as IRpcCommand;
            // The handler gets the error when the command is audit-only or its ReceivedError
            // returns false.
            if (rpc == null || !rpc.ReceivedError(error)) {
                Parent.Handler.ReceivedUnhandledError(error);
            }
        }
    }
}
