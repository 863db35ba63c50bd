/*
 * Status and request-type codes for CMS calls, with zero as NA.
 */
namespace com.torvinex.cms
{
    public enum CMSRpcStatus
    {
        NA = 0,
        OK = 1,
        ERROR = 2
    }

    public enum CMSType
    {
        NA = 0,
        GetCMSMetaInfo = 1,
        GetCMS = 2,
        GetABTests = 3,
        AllocateABTests = 4
    }
}
