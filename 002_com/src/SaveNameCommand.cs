/*
 * Sends the player's name as an audit. The constructor reports the profile to analytics as soon as
 * the command is created. The name itself is read only later, when the request is filled.
 */
using com.torvinex.orca.commands;

public class SaveNameCommand : AbstractGameServiceAudit<SavePlayerName>
{
	private UserProfile profile;

	public SaveNameCommand(UserProfile prof)
	{
		profile = prof;
		OrcaAnalytics.TrackUserPropertiesEvent(profile);
	}
	public override RpcType RpcEnumType
	{
		get { return RpcType.SavePlayerName; }
	}

	protected override void PopulateRequest(SavePlayerName request)
	{
		request.username = profile.Name;
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}
}
