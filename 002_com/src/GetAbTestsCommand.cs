using com.torvinex.cms;
using raksha.network;

/// <summary>
/// Fetches the AB tests; the reply is left in response.
/// </summary>
public class GetAbTestsCommand : AbstractRpcCommand<GetABTestsReq, GetABTestsResp>
{
    public GetABTestsResp response;

    public override int RpcTypeCode
    {
        get { return (int)CMSType.GetABTests; }
    }

    protected override void PopulateRequest(GetABTestsReq request)
    {
    }

    protected override void HandleResponse(GetABTestsResp response)
    {
        this.response = response;
    }
}
