/*
 * Overwrites the profile's power with the given value and sends that value in the audit cast to an
 * unsigned number. The mocked path saves the profile.
 */
using com.torvinex.orca.commands;

public class SetEloPowerCommand : AbstractGameServiceAudit<SetEloPowerAudit>
{
	private UserProfile profile;
	private int elo;

	public SetEloPowerCommand(UserProfile prof, int elo)
	{
		profile = prof;
		this.elo = elo;
	}

	public override RpcType RpcEnumType
	{
		get { return RpcType.SetEloPower; }
	}

	protected override void PopulateRequest(SetEloPowerAudit request)
	{
		request.newEloPower = (uint)elo;
		profile.Power = elo;
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}
}
