/*
 * Asks the server for the player's profile with an empty request. HandleResponse keeps the
 * returned profile in LoadedProfile only when both the response and its player are present.
 * Otherwise the field keeps its earlier value.
 */
using com.torvinex.orca.commands;
using com.torvinex.orca.model;

public class SyncCommand : AbstractGameServiceRpc<SyncReq,SyncResp>
{
	private OrcaComms comms;
	public UserProfileTO LoadedProfile; //writes in the HandleResponse function, will hold response from server
	
	public SyncCommand() 
	{
	}
	
	public override RpcType RpcEnumType
	{
		get { return RpcType.SyncPlayer; }
	}

	protected override void PopulateRequest(SyncReq request)
	{
	}

	protected override void HandleResponse(SyncResp response)
	{
		if(response != null && response.player != null)
		{
			LoadedProfile = response.player;
		}
	}
}
