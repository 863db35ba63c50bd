/*
 * Requests a player record for the given clide string and keeps the returned transfer object in
 * LoadedProfile for the caller to read.
 */
using com.torvinex.rpc;
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;

public class GetPlayerCommand : AbstractGameServiceRpc<GetPlayerReq, GetPlayerResp>
{
    private OrcaComms comms;
    private string Clide;

    public UserProfileTO LoadedProfile;

    public GetPlayerCommand(string clide)
    {
        this.Clide = clide;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.GetPlayer; }
    }

    protected override void PopulateRequest(GetPlayerReq request)
    {
        request.clide = Clide;
    }

    protected override void HandleResponse(GetPlayerResp response)
    {
        // A null response, or one without a player, leaves LoadedProfile unchanged: null unless it
        // was set earlier.
        if ((response != null) && (response.player != null))
        {
            LoadedProfile = response.player;
        }
    }
}
