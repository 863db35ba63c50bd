/*
 * Sends the whole profile, converted by PopulateToTO, as a settings audit. Unlike the other mocked
 * paths here, it saves only when the session has a profile.
 */
using com.torvinex.orca.commands;

public class SaveSettingsCommand : AbstractGameServiceAudit<SavePlayerSettingsAudit>
{
	private UserProfile profile;

	public SaveSettingsCommand(UserProfile prof)
	{
		profile = prof;
	}

	public override RpcType RpcEnumType
	{
		get { return RpcType.SavePlayerSettings; }
	}

	protected override void PopulateRequest(SavePlayerSettingsAudit request)
	{
		request.player = profile.PopulateToTO();
	}

	public override void HandleMocked()
	{
		if(Session.HasProfile)
		{
			Session.Instance.Profile.Save();
		}
	}
}
