/*
 * Builds an all-in-one login request from this command's public fields and turns a successful
 * reply into an AuthTicket. PopulateRequest reads the fields and attaches a new ReqAllInOneLogin
 * to the given base request, so the fields must be set before it runs. HandleResponse keeps the
 * ticket on this command and also stores it on Service.Parent.Authentication. HandleMocked stores
 * an empty ticket there instead.
 */
using System;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;

public class AllInOneLoginCommand : AbstractUserServiceCommand
{
    public String Username;
    public String Cinta;
    public LoginBy LoginBy;
    /// <summary>
    /// Stays null until an OK reply arrives.
    /// </summary>
    public AuthTicket AuthTicket;
    /// <summary>
    /// Copied to the request unconditionally; it is None unless a caller sets another
    /// MigrationType.
    /// </summary>
    public ReqAllInOneLogin.MigrationType MigrationType = ReqAllInOneLogin.MigrationType.None;

    public override ReqRepType RpcType
    {
        get
        {
            return ReqRepType.AllInOneLogin;
        }
    }

    public override void PopulateRequest(BaseReq baseRequest)
    {
        ReqAllInOneLogin req = new ReqAllInOneLogin();
        baseRequest.reqAllInOneLogin = req;
        req.loginBy = LoginBy;

        // A null Username or Cinta is not copied, so that request field keeps its default, which
        // the log line below then shows.
        if(Username != null)
        {
            req.username = Username;
        }
        if (Cinta != null)
        {
            req.cinta = Cinta;
        }

        Logger.DebugCh("auth", "Login with", "Cinta", req.cinta, "Username", req.username);


        req.migrateLogins = MigrationType;
    }

    public override void HandleResponse(BaseResp response)
    {
        // Only an OK status builds a ticket; on any other status the failure is logged and
        // AuthTicket keeps its earlier value.
        if (response.status == ReqRepStatus.OK)
        {
            RespAllInOneLogin resp = response.respAllInOneLogin;
            AuthTicket = new AuthTicket();
            AuthTicket.Cinta = resp.cinta;
            AuthTicket.Clide = resp.clide;
            AuthTicket.Ticket = resp.authenticationTicket;

            //this seems redundant, but at this level we do indeed want to keep the authentication ticket.
            //we do not necessarily want to use it for anything, but it will be necessary later.
            Service.Parent.Authentication = AuthTicket;
            Logger.DebugCh("auth", "Authenticated", "cinta", AuthTicket.Cinta, "clide", AuthTicket.Clide);
        }
        else
        {
            Logger.DebugCh("auth", "Authenticated failed", response.status);
        }
    }

    public override void HandleMocked()
    {
        Service.Parent.Authentication = new AuthTicket();
    }
}
