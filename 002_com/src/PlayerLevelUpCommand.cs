/*
 * Records a player level-up. The audit's fromLevel is read from the profile before DoLevelUp moves
 * it to the given next level, so swapping these two lines would report the new level. The mocked
 * path just saves the profile.
 */
using com.torvinex.orca.commands;
using com.torvinex.orca.config;

public class PlayerLevelUpCommand : AbstractGameServiceAudit<PlayerLevelUpAudit>
{
	private PlayerProfile profile;
	private PlayerLevel nextLevel;

	public PlayerLevelUpCommand(PlayerProfile prof,PlayerLevel nextLevel)
	{
		profile = prof;
		this.nextLevel = nextLevel;
	}
	
	
	public override RpcType RpcEnumType
	{
		get { return RpcType.PlayerLevelUp; }
	}

	protected override void PopulateRequest(PlayerLevelUpAudit request)
	{
		request.fromLevel = profile.XpLevel.GetLevel();

		profile.XpLevel.DoLevelUp(nextLevel);
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}
}
