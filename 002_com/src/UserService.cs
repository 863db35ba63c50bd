/*
 * Accepts a user-service response header only when its status is OK; any other status is logged as
 * an error and rejected by returning false.
 */
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;

public class UserService : AbstractUserService
{
    public UserService()
        : base()
    {

    }

    protected override bool ReceivedResponseHeader(BaseResp header)
    {
        if (header.status == ReqRepStatus.OK)
        {
            return true;
        }
        else
        {
            Logger.Error("Userservice.ReceivedResponseHeader error " + header.status);
            return false;
        }
    }
}
