using System;
using System.Collections;
using System.Timers;

/// FOR SERIALIZATION USING THRIFT

using raksha;
using com.torvinex.network;

namespace com.torvinex.rpc
{
	public static class CommsErrorCodes
	{
		/// <summary>
		/// Negative, so it can never collide with the network range that starts at 21000.
		/// </summary>
		public const int UNITY_ERROR = -1;

		// 21000 to 22000 is reserved for Network Errors, that are not of a CommandType, so cannot be handled in 
		// a RpsErrorCodes class
		public const int NetworkError = 21000;
	}

	public interface IRpcCommand : IAuditCommand
	{
		/// <summary>
		/// Will be called if the request returns an error
		/// Return True from this method if the error has been handled, false otherwise
		/// </summary>
		bool ReceivedError( RpcError error );

		/// <summary>
		/// The response data received from the server
		/// </summary>
		void ReceivedResponseBody( byte[] bytes );

		/// <summary>
		/// A 'rolled' implementation of execution, so it can be managed by an external resource (such as a Map Node)
		/// </summary>
		/// <param name="executeMethod">The method execute the current command (calls RpcServices.ExecuteMethod)</param>
		/// <returns>A Coroutine Interator</returns>
		IEnumerator CoroutineExecution( Action<IRpcCommand> executeMethod );
	}
}
