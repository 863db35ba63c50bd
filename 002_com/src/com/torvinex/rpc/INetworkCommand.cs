using com.torvinex.network;

namespace com.torvinex.rpc
{
    //
    // A command that is performed against the rpc services
    //
    public interface INetworkCommand
    {
        /// <summary>
        /// Specify the service to execute the command against
        /// </summary>
        IRpcService Service { get; set; } 

        /// <summary>
        /// The network call details after the command has completed
        /// </summary>
        INetworkCall CallStatus { get; set; }

        /// <summary>
        /// A custom timeout for this command in seconds. NaN is return if we don't change the default
        /// </summary>
        float CustomTimeoutSeconds { get; }

        ///
        /// Run the given command with mocked data
        ///
        /// Mock installed via RunMock() method
        ///
        void HandleMocked();
    }
}
