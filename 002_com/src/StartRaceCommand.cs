/*
 * Records a race start. For most race types only the type, ids and start time go into the audit.
 * For a daily challenge, UpdateProfile runs first: it stamps the enroll time, charges the retry
 * cost in premium currency and bumps the attempt count for the chosen difficulty. The second
 * constructor takes both a difficulty template, used for pricing, and a difficulty enum, used in
 * the request and the counts.
 */
using System;
using com.torvinex.orca.commands;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class StartRaceCommand : AbstractGameServiceAudit<StartRaceAudit>
{
	private UserProfile Profile;
	private RaceType Type;
	private string EventId;
	private string RaceId;
	private DailyChallengeDifficultyTemplate Difficulty;
	private DailyChallengeDifficulty Diff;


	public StartRaceCommand(UserProfile profile, string raceId, RaceType type)
	{
		Profile = profile;
		this.Type = type;
		// This constructor leaves Difficulty null and Diff at its default value.
		EventId = string.Empty;
		RaceId = raceId;
	}

	public StartRaceCommand(UserProfile profile, string raceId, string dailyChallengeId, DailyChallengeDifficultyTemplate difficulty, DailyChallengeDifficulty diff)
	{
		this.Profile = profile;
		this.Type = RaceType.DailyChallenge;
		this.EventId = dailyChallengeId;
		this.Difficulty = difficulty;
		this.RaceId = raceId;
		Diff = diff;
	}
	
	public override RpcType RpcEnumType
	{
		get { return RpcType.StartRace; }
	}

	protected override void PopulateRequest(StartRaceAudit request)
	{
		UpdateProfile();
		
		request.raceType = Type;
		request.raceId = RaceId;
		// This is a separate server-time reading from the one UpdateProfile stamps.
		request.startTimeMsecs = ServerTime.NowMs;
		request.eventId = EventId;
		request.difficulty = Diff;
	}

	public override void HandleMocked()
	{
		Session.Instance.Profile.Save();
	}

	protected void UpdateProfile()
	{
		if(Type != RaceType.DailyChallenge)
		{
			return;
		}

		Profile.DailyChallengeState.EnrollTime = ServerTime.Now;
		Profile.DailyChallengeState.EnrollTimeMsecs = ServerTime.NowMs;
		DailyChallengeTemplate dailyChallenge = Config.Shared.GetDailyChallengeById(EventId);
		int cost = DailyChallenge.GetRetryCost(Profile, dailyChallenge, Difficulty);
		// Set after the cost, so that a new challenge first resets the counts of the last one.
		Profile.DailyChallengeState.EventId = EventId;
		Resource retryCost = new Resource();
		retryCost.amount = cost;
		retryCost.type = Config.Shared.Settings.Currencies.premium.id;
		// The charge lands on the session's profile, not on Profile. These are the same object
		// only when the caller passed the session profile.
		Session.Instance.Profile.Resources.Spend(retryCost);

		// A difficulty without a case here, such as NA, still pays the cost but increments no
		// count.
		switch(Diff)
		{
			case DailyChallengeDifficulty.Easy:
				Profile.DailyChallengeState.EasyCount += 1;
			break;

			case DailyChallengeDifficulty.Medium:
				Profile.DailyChallengeState.MediumCount += 1;
			break;

			case DailyChallengeDifficulty.Hard:
				Profile.DailyChallengeState.HardCount += 1;
			break;
		}
	}
}
