/*
 * Pays to skip the wait on the kart currently being bought or upgraded. PopulateRequest takes one
 * server-time reading, prices the skip at that moment, puts cost, kart and time in the audit, then
 * applies the skip to the local profile. The mocked path only saves the profile.
 */
using com.torvinex.orca.commands;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class PayToSkipKartCommand : AbstractGameServiceAudit<PayToSkipKartAudit>
{
	private PlayerProfile profile;

	public PayToSkipKartCommand(PlayerProfile prof)
	{
		profile = prof;
	}

	public override RpcType RpcEnumType {
		get { return RpcType.PayToSkipKart; }
	}

	protected override void PopulateRequest(PayToSkipKartAudit request)
	{
		var now = ServerTime.NowMs;
		Resource cost = profile.KartLevels.GetCostToSkip(now);
		KartTemplate kart = profile.KartLevels.GetCurrentUpgradingKart();
		request.cost = cost;
		request.kartId = kart.id;
		request.skipTime = DateUtils.UnixMsToDateTime(now);

		// This runs after cost and kart are read, so the audit holds the values from before the
		// skip is applied.
		profile.KartLevels.CommandSkipBuyOrUpgrade(cost);
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}
}
