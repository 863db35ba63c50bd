/*
 * Records a kart level-up as an audit command. PopulateRequest copies the kart id, from and to
 * levels and start time into the request. In the same step it starts the level-up on the profile's
 * kart levels. A mocked run only saves the session profile.
 */
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;
using com.torvinex.orca.config;

public class KartLevelUpCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.KartLevelUpAudit>
{
    private PlayerProfile profile;

    private KartTemplate kart;

    private int fromLevel;

    private KartUpgradePathTemplate toLevel;

    private long startTimeMs;

    public KartLevelUpCommand(PlayerProfile prof, KartTemplate kart, int fromLevel, KartUpgradePathTemplate toLevel, long startTimeMs)
    {
        this.profile = prof;
        this.kart = kart;
        this.fromLevel = fromLevel;
        this.toLevel = toLevel;
        this.startTimeMs = startTimeMs;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.KartLevelUp; }
    }

    protected override void PopulateRequest(KartLevelUpAudit request)
    {
        request.fromLevel = fromLevel;
        request.toLevel = toLevel.level;
        request.kartId = kart.id;
        request.startTimeMsecs = startTimeMs;

        // fromLevel goes only into the request; the local call takes the target template and start
        // time.
        profile.KartLevels.CommandStartLevelUpKart(kart.id, toLevel, startTimeMs);
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
