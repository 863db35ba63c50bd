/*
 * Holds a player's daily challenge enrollment (an event id, an enrollment time in two forms and
 * three difficulty counters) and copies it field by field between the profile and its
 * UserProfileTO.
 */
using com.torvinex.orca.model;
using System;

public class DailyChallengeState : PlayerComponent
{
    public string EventId { get; set; }

    public long EnrollTimeMsecs { get; set; }

    public DateTime EnrollTime { get; set; }

    public int EasyCount { get; set; }

    public int MediumCount { get; set; }

    public int HardCount { get; set; }

    public override void PopulateFromTO(UserProfileTO dataTo)
    {
        base.PopulateFromTO(dataTo);
        // When the TO carries no daily challenge block, the current values stay as they were
        // rather than being reset.
        if (dataTo.dailyChallenge != null)
        {
            this.EventId = dataTo.dailyChallenge.eventId;
            this.EnrollTimeMsecs = dataTo.dailyChallenge.enrollTimeMsecs;
            this.EnrollTime = dataTo.dailyChallenge.enrollTime;
            this.EasyCount = dataTo.dailyChallenge.easyCount;
            this.MediumCount = dataTo.dailyChallenge.mediumCount;
            this.HardCount = dataTo.dailyChallenge.hardCount;
        }
    }

    public override void PopulateToTO(UserProfileTO dataTo)
    {
        base.PopulateToTO(dataTo);
        // A new DailyChallengeTO is written on every save, so the block is present even when
        // nothing was ever loaded into it.
        dataTo.dailyChallenge = new DailyChallengeTO();
        dataTo.dailyChallenge.eventId = this.EventId;
        dataTo.dailyChallenge.enrollTimeMsecs = this.EnrollTimeMsecs;
        dataTo.dailyChallenge.enrollTime = this.EnrollTime;
        dataTo.dailyChallenge.easyCount = this.EasyCount;
        dataTo.dailyChallenge.mediumCount = this.MediumCount;
        dataTo.dailyChallenge.hardCount = this.HardCount;
    }
}
