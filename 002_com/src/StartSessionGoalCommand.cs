/*
 * Starts a session goal with zero free progress. The audit gets the goal id and the current server
 * time, and the local profile starts the goal in the same step. The mocked path saves the profile.
 */
using com.torvinex.orca.commands;
using com.torvinex.orca.config;

public class StartSessionGoalCommand : AbstractGameServiceAudit<StartSessionGoalAudit>
{
	private SessionGoalTemplate goal;
	private PlayerProfile profile;

	public StartSessionGoalCommand(PlayerProfile prof, SessionGoalTemplate template)
	{
		goal = template;
		profile = prof;
	}

	public override RpcType RpcEnumType
	{
		get { return RpcType.StartSessionGoal; }
	}

	protected override void PopulateRequest(StartSessionGoalAudit request)
	{
		request.sessionGoalId = goal.id;
		request.startTime = ServerTime.Now;

		profile.SessionGoals.DoStartSessionGoal(goal,0);
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}
}
