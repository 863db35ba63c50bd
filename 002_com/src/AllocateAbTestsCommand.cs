using com.torvinex.cms;
using com.torvinex.cms.model;
using raksha.network;

/// <summary>
/// Tells the server which variant of each AB test this player takes.
/// </summary>
public class AllocateAbTestsCommand : AbstractAuditCommand<AllocateABTestAudit>
{
    private readonly ABTestUserAllocation[] allocation;

    public AllocateAbTestsCommand(ABTestUserAllocation[] allocation)
    {
        this.allocation = allocation;
    }

    public override int RpcTypeCode
    {
        get { return (int)CMSType.AllocateABTests; }
    }

    protected override void PopulateRequest(AllocateABTestAudit request)
    {
        request.allocation = allocation;
    }
}
