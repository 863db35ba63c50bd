/*
 * Configures the RPC service named "gameservice" that game commands are sent through. Each batch
 * request header carries the CMS meta info of the CMSManager given at construction. Once a request
 * header is populated, it is stamped with the current profile's resource balances, but only while
 * a session profile exists. Batch and single response headers are both always accepted.
 */
using System.Collections.Generic;
using System.Collections;
using com.torvinex.rpc;
using com.torvinex.orca.commands;

public class GameService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
{
    private CMSManager _cmsManager;

    public GameService(CMSManager cmsManager)
    {
        _cmsManager = cmsManager;
    }

    public override string ServiceName
    { 
        get { return "gameservice"; } 
    }

    protected override void PopulateBatchRequestHeader(BatchRequestHeader header)
    {
        header.cmsInfo = _cmsManager.CMSMetaInfos;
    }

    protected override bool ReceivedBatchResponseHeader(BatchResponseHeader header)
    {
        return true;
    }

    protected override void PopulatePreRequestHeader(com.torvinex.orca.commands.RequestHeader header)
    {
        
    }

    protected override void PopulatePostRequestHeader(com.torvinex.orca.commands.RequestHeader header)
    {
        if(Session.HasProfile)
        {
            // A full transfer-object snapshot of the profile is built here only to read its
            // resources, so it is rebuilt on every call.
            var profile = Session.Instance.Profile.PopulateToTO();

            header.lockStepResourcesValidation = profile.resources;
        }
    }

    protected override bool ReceivedResponseHeader(com.torvinex.orca.commands.ResponseHeader header)
    {
        return true;
    }

    /// <summary>
    /// This override and the two after it only forward to the base class.
    /// </summary>
    public override void Queue(IAuditCommand cmd)
    {
        base.Queue(cmd);
    }

    public override void Execute(IRpcCommand cmd)
    {
        base.Execute(cmd);
    }

    public override void PopulateBatchRequest(BatchRequest batch)
    {
        base.PopulateBatchRequest(batch);
    }
}
