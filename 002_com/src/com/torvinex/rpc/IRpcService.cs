using com.torvinex.network;
using com.torvinex.network.proto;

namespace com.torvinex.rpc
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	//@interface com.torvinex.rpc.IRpcService
	//@brief The IRpcService interface is a service that belongs to the RpcServices and follows its pause / resume / update cycle.
	/////////////////////////////////////////////////////////////////////////////////////////////
	public interface IRpcService
    {
		/// <summary>
		/// Owning RpcServices, which drives OnPause, OnResume and Update for this service.
		/// </summary>
		RpcServices Parent { get; set; } 
        void OnResume();
        void OnPause();
		void Update();
    }
}
