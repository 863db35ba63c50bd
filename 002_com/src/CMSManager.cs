using com.torvinex.cms.model;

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
}
