/*
 * Records converting one resource into another as an audit command; a mocked run only saves the
 * session profile.
 */
using com.torvinex.orca.config;
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;

public class ConvertResourceCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.ConvertResourceAudit>
{
    private PlayerProfile profile;
    private Resource from;
    private Resource to;

    public ConvertResourceCommand(PlayerProfile prof, Resource from, Resource to)
    {
        this.profile = prof;
        this.from = from;
        this.to = to;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.ConvertResource; }
    }

    protected override void PopulateRequest(com.torvinex.orca.commands.ConvertResourceAudit request)
    {
        // Local balances change before the request is filled: from.amount is subtracted and
        // to.amount added, so from {X, 50} and to {Y, 5} lower X by 50 and raise Y by 5.
        profile.Resources.AddResourceAmount(from.type, -from.amount);
        profile.Resources.AddResourceAmount(to.type, to.amount);

        request.from = from;
        request.to = to;
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
