/*
 * Records claiming an honor reward as an audit command: PopulateRequest sends only the reward
 * template's id and applies the claim to the profile's inventory with the full template, and a
 * mocked run only saves the session profile.
 */
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;
using com.torvinex.orca.config;

public class ClaimHonorRewardCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.ClaimHonorRewardAudit>
{
    private PlayerProfile profile;
    private HonorRewardTemplate rewardTemplate;

    public ClaimHonorRewardCommand(PlayerProfile prof, HonorRewardTemplate reward)
    {
        this.profile = prof;
        this.rewardTemplate = reward;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.ClaimHonorReward; }
    }

    protected override void PopulateRequest(ClaimHonorRewardAudit request)
    {
        request.honorRewardId = rewardTemplate.id;

        profile.Inventory.ClaimHonorReward(rewardTemplate);
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
