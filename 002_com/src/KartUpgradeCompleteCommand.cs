/*
 * Records the completion of a kart upgrade as an audit command. PopulateRequest sends the kart id,
 * from and to levels, start time and current time, then marks the upgrade complete on the
 * profile's kart levels. A mocked run only saves the session profile. The constructor takes
 * toLevel before fromLevel, the reverse of KartLevelUpCommand.
 */
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;
using com.torvinex.orca.config;

public class KartUpgradeCompleteCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.KartUpgradeCompleteAudit>
{
    private PlayerProfile profile;

    private KartTemplate kart;

    private int fromLevel;

    private KartUpgradePathTemplate toLevel;

    private long startTimeMs;

    private long timeNowMs;

    // pass in the upgrade of the karts dir to the level required
    public KartUpgradeCompleteCommand(PlayerProfile prof, KartTemplate kart, 
        KartUpgradePathTemplate toLevel, int fromLevel,
        long startTimeMs, long timeNowMs)
    {
        this.profile = prof;
        this.kart = kart;
        this.fromLevel = fromLevel;
        this.toLevel = toLevel;
        this.startTimeMs = startTimeMs;
        this.timeNowMs = timeNowMs;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.KartUpgradeComplete; }
    }

    protected override void PopulateRequest(KartUpgradeCompleteAudit request)
    {
        request.kartId = kart.id;
        request.fromLevel = fromLevel;
        request.toLevel = toLevel.level;
        request.startTimeMsecs = startTimeMs;
        request.timeNowMsecs = timeNowMs;

        // Only the kart id and current time reach the local completion; the levels and start time
        // are sent only in the request.
        profile.KartLevels.CommandUpgradeComplete(kart.id, timeNowMs);
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
