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
}
