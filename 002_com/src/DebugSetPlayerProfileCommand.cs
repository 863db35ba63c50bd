/*
 * Sends a whole user profile, converted to its transfer object, as a debug audit command that sets
 * the player profile.
 */
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;

public class DebugSetPlayerProfileCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.DebugSetPlayerProfileAudit>
{
    private UserProfile profile;

    public DebugSetPlayerProfileCommand(UserProfile prof)
    {
        this.profile = prof;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.DebugSetPlayerProfile; }
    }

    protected override void PopulateRequest(DebugSetPlayerProfileAudit request)
    {
        request.debugPlayer = profile.PopulateToTO();
    }
}
