using System;
using System.Collections;
using System.Linq;
using com.torvinex.cms;
using com.torvinex.cms.model;
using raksha.network;

/// <summary>
/// Knows which content the client holds: one meta info per loaded config, which every game batch
/// carries so the server can tell whether newer content exists.
/// </summary>
public class CMSManager
{
    public CMSService Service { get; private set; }

    public CMSManager(CMSService service)
    {
        Service = service;
    }

    public CMSMetaInfo[] CMSMetaInfos
    {
        get
        {
            return new CMSMetaInfo[]
            {
                new CMSMetaInfo { type = Config.GameHandle.Name, version = Config.Shared.GetVersion() ?? string.Empty, variant = Config.GameHandle.PreferredVariant ?? string.Empty },
                new CMSMetaInfo { type = Config.LangHandle.Name, version = Config.LangConfig.GetVersion() ?? string.Empty, variant = Config.LangHandle.PreferredVariant ?? string.Empty },
            };
        }
    }

    /// <summary>
    /// Asks the service for its content versions and calls back with those that differ from
    /// what the client holds, if any do.
    /// </summary>
    public IEnumerator FetchNewerContent(Action<CMSMetaInfo[]> onNewContent)
    {
        var held = CMSMetaInfos;
        var cmd = new GetCMSMetaInfoCommand(held);
        yield return Service.ExecuteCoroutine(cmd);
        if (cmd.response == null)
        {
            yield break;
        }
        var newer = cmd.response.serverCmsMetaInfos
            .Where(server => !held.Any(client => client.type == server.type && client.version == server.version))
            .ToArray();
        if (newer.Length > 0)
        {
            onNewContent(newer);
        }
    }

    /// <summary>
    /// Downloads each content type whose server version differs from the one held and makes it
    /// the live config.
    /// </summary>
    public IEnumerator DownloadNewerContent()
    {
        CMSMetaInfo[] newer = null;
        yield return FetchNewerContent(result => newer = result);
        if (newer == null)
        {
            yield break;
        }
        foreach (var info in newer)
        {
            var cmd = new GetCMSCommand(info.type);
            yield return Service.ExecuteCoroutine(cmd);
            if (cmd.response != null)
            {
                Logger.InfoCh(LogChannels.Comms, "Downloaded content", info.type, info.version);
                Config.Populate(info.type, cmd.response.payload);
            }
        }
    }

    private class GetCMSCommand : AbstractRpcCommand<GetCMSReq, GetCMSResp>
    {
        private readonly string type;
        public GetCMSResp response;

        public GetCMSCommand(string type)
        {
            this.type = type;
        }

        public override int RpcTypeCode
        {
            get { return (int)CMSType.GetCMS; }
        }

        protected override void PopulateRequest(GetCMSReq request)
        {
            request.cmsType = type;
        }

        protected override void HandleResponse(GetCMSResp response)
        {
            this.response = response;
        }
    }

    private class GetCMSMetaInfoCommand : AbstractRpcCommand<GetCMSMetaInfoReq, GetCMSMetaInfoResp>
    {
        private readonly CMSMetaInfo[] held;
        public GetCMSMetaInfoResp response;

        public GetCMSMetaInfoCommand(CMSMetaInfo[] held)
        {
            this.held = held;
        }

        public override int RpcTypeCode
        {
            get { return (int)CMSType.GetCMSMetaInfo; }
        }

        protected override void PopulateRequest(GetCMSMetaInfoReq request)
        {
            request.clientCmsMetaInfos = held;
        }

        protected override void HandleResponse(GetCMSMetaInfoResp response)
        {
            this.response = response;
        }
    }
}
