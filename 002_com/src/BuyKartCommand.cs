/*
 * Records buying a kart up to a target upgrade level as an audit command. PopulateRequest copies
 * the kart id, target level and start time into the request and starts the purchase on the
 * profile's kart levels in the same step. A mocked run only saves the session profile.
 */
using com.torvinex.orca.config;
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;


public class BuyKartCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.BuyKartAudit>
{
    private PlayerProfile profile;

    private KartTemplate kart;

    private KartUpgradePathTemplate toLevel;

    private long startTimeMs;

    // pass in the upgrade of the karts dir to the level required
    public BuyKartCommand(PlayerProfile prof, KartTemplate kart, KartUpgradePathTemplate toLevel, long startTimeMs)
    {
        this.profile = prof;
        this.kart = kart;
        this.toLevel = toLevel;
        this.startTimeMs = startTimeMs;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.BuyKart; }
    }

    protected override void PopulateRequest(com.torvinex.orca.commands.BuyKartAudit request)
    {
        request.kartId = kart.id;
        request.toLevel = toLevel.level;
        request.startTimeMsecs = startTimeMs;

        // The local call gets the whole upgrade template, while the request carries only its level
        // number.
        profile.KartLevels.CommandStartBuyKart(kart.id, toLevel, startTimeMs);
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
