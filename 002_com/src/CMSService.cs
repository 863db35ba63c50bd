using com.torvinex.cms;
using com.torvinex.rpc;

/// <summary>
/// The content service: config versions and AB tests, batched like the game service. Its headers
/// carry nothing.
/// </summary>
public class CMSService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
{
    public override string ServiceName
    {
        get { return "cms"; }
    }

    protected override void PopulateBatchRequestHeader(BatchRequestHeader header)
    {
    }

    protected override bool ReceivedBatchResponseHeader(BatchResponseHeader header)
    {
        return true;
    }

    protected override void PopulatePreRequestHeader(RequestHeader header)
    {
    }

    protected override void PopulatePostRequestHeader(RequestHeader header)
    {
    }

    protected override bool ReceivedResponseHeader(ResponseHeader header)
    {
        return true;
    }
}
