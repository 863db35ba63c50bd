/*
 * Records completing a session goal as an audit command: PopulateRequest sends the goal id, an end
 * time and the video flag, and completes the goal on the profile's session goals with the same
 * values; a mocked run only saves the session profile.
 */
using com.torvinex.orca.config;
using com.torvinex.orca.commands;
using raksha;
using com.torvinex.orca.model;
using UnityEngine;


public class CompleteSessionGoalCommand : AbstractGameServiceAudit<com.torvinex.orca.commands.CompleteSessionGoalAudit>
{
    private SessionGoalTemplate goal;
    private PlayerProfile profile;
    private bool videoBonus;

    public CompleteSessionGoalCommand(PlayerProfile prof, SessionGoalTemplate template, bool watchedVideo)
    {
        this.goal = template;
        this.profile = prof;
        this.videoBonus = watchedVideo;
    }

    public override RpcType RpcEnumType
    {
        get { return RpcType.CompleteSessionGoal; }
    }

    protected override void PopulateRequest(CompleteSessionGoalAudit request)
    {
        request.sessionGoalId = goal.id;
        request.endTime = ServerTime.Now;
        request.watchedVideo = videoBonus;

        profile.SessionGoals.DoCompleteSessionGoal(goal, request.endTime, videoBonus);
    }

    public override void HandleMocked()
    {
        Session.Instance.Profile.Save();
    }
}
