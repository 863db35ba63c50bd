/*
 * Uploads the profile collected while offline and keeps the server's reconciled profile in
 * LoadedProfile. HandleResponse sets LoadedProfile only when both the response and its player are
 * present. Callers must therefore expect null, or an earlier value, after an empty reply.
 */
using com.torvinex.orca.commands;
using com.torvinex.orca.model;

public class ReconcileOfflinePlayCommand : AbstractGameServiceRpc<ReconcileOfflinePlayReq,ReconcileOfflinePlayResp>
{
	private OrcaComms comms;
	public UserProfileTO LoadedProfile; //writes in the HandleResponse function, will hold response from server
	
	private UserProfileTO offlineProfile; //collected user profile when playing offline
	
	public ReconcileOfflinePlayCommand(UserProfileTO offlineProfile)
	{
		this.offlineProfile = offlineProfile;
	}
	public override RpcType RpcEnumType
	{
		get { return RpcType.ReconcileOfflinePlay; }
	}

	protected override void PopulateRequest(ReconcileOfflinePlayReq request)
	{
		request.player = offlineProfile;
	}

	protected override void HandleResponse(ReconcileOfflinePlayResp response)
	{
		if(response != null && response.player != null)
		{
			LoadedProfile = response.player;
		}
	}
}
