/*
 * Pays to skip a session goal's cooldown and starts the given goal at once with some free starting
 * progress. Cost, skip time and progress all come from the caller. PopulateRequest reports them in
 * the audit, then spends the payment and starts the goal on the local profile. So filling the
 * request is also what applies the change locally.
 */
using System;
using com.torvinex.orca.commands;
using com.torvinex.orca.config;

public class SkipSessionGoalCooldownCommand : AbstractGameServiceAudit<SkipSessionGoalAudit>
{
	private SessionGoalTemplate goal;
	private PlayerProfile profile;
	private int freeProgress;
	private DateTime skipTime;
	private Resource payment;

	public SkipSessionGoalCooldownCommand(PlayerProfile prof, SessionGoalTemplate template, int startProgress, DateTime skipTime, Resource cost)
	{
		goal = template;
		profile = prof;
		freeProgress = startProgress;
		this.skipTime = skipTime;
		this.payment = cost;
	}

	public override RpcType RpcEnumType
	{
		get { return RpcType.SkipSessionGoal; }
	}

	protected override void PopulateRequest(SkipSessionGoalAudit request)
	{
		request.newGoalId = goal.id;
		request.freeInitialProgress = freeProgress;
		request.skipTime = skipTime;
		request.cost = payment;

		// The payment is spent before the goal starts, in the same step that fills the audit.
		profile.Resources.Spend(payment);
		profile.SessionGoals.DoStartSessionGoal(goal, freeProgress);
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}
}
