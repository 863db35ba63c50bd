/*
 * Saves a finished race and applies its rewards on the local profile. The constructor picks the
 * race type: Arena when an arena template is given and Party when it is null; the other two
 * constructors fix DailyChallenge or MapNode. PopulateRequest copies the shared fields, then
 * branches by type to add type-specific ids and update the profile or party stats. HandleResponse
 * takes the server's power as is. HandleMocked instead computes a local Elo change against each
 * opponent, clamps it and saves.
 */
using System;
using System.Linq;
using com.torvinex.orca.commands;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class SaveRaceResultCommand : AbstractGameServiceRpc<SaveRaceResultReq,SaveRaceResultResp>
{
	private readonly UserProfile profile;
	private readonly RaceResultTO[] results;
	private readonly RaceType raceType;
	private readonly ArenaTemplate arenaTemplate;
	private readonly string RaceId;
	/// <summary>
	/// The daily-challenge constructor never assigns these two flags, so they stay false for that
	/// race type.
	/// </summary>
	private readonly bool suppressSoftCurrencyReward;
	private readonly bool suppressHonorReward;

	private readonly string dailyChallengeEventId;
	private readonly DailyChallengeDifficulty dailyChallengeDifficulty;

	private readonly MapNodeTemplate nodeTemplate;

	public SaveRaceResultCommand(UserProfile prof,string raceId, RaceResultTO[] results, ArenaTemplate arenaTemplate, bool suppressSoftCurrencyReward, bool suppressHonorReward)
	{
		profile = prof;
		this.results = results;
		raceType = arenaTemplate == null ? RaceType.Party : RaceType.Arena;
		this.arenaTemplate = arenaTemplate;
		// For arena and party races, nodeTemplate stays null.
		this.dailyChallengeEventId = string.Empty;
		this.dailyChallengeDifficulty = DailyChallengeDifficulty.NA;
		this.RaceId = raceId;
		this.suppressSoftCurrencyReward = suppressSoftCurrencyReward;
		this.suppressHonorReward = suppressHonorReward;
	}

	public SaveRaceResultCommand(UserProfile prof, string raceId, RaceResultTO[] results, string dailyChallengeId, DailyChallengeDifficulty difficulty)
	{
		profile = prof;
		this.results = results;
		raceType = RaceType.DailyChallenge;
		arenaTemplate = null;
		dailyChallengeEventId = dailyChallengeId;
		dailyChallengeDifficulty = difficulty;
		RaceId = raceId;
	}

	public SaveRaceResultCommand(UserProfile prof, string raceId, RaceResultTO[] results, MapNodeTemplate template, bool suppressSoftCurrencyReward, bool suppressHonorReward)
	{
		profile = prof;
		this.results = results;
		raceType = RaceType.MapNode;
		arenaTemplate = null;
		RaceId = raceId;
		nodeTemplate = template;
		this.suppressSoftCurrencyReward = suppressSoftCurrencyReward;
		this.suppressHonorReward = suppressHonorReward;
	}

	public override RpcType RpcEnumType
	{
		get { return RpcType.SaveRaceResult; }
	}

	protected override void PopulateRequest(SaveRaceResultReq request)
	{
		request.raceType = raceType;
		request.results = results;
		request.raceId = RaceId;
		request.suppressSoftCurrencyReward = suppressSoftCurrencyReward;
		request.suppressHonorReward = suppressHonorReward;

		if(raceType == RaceType.Arena)
		{
			PopulateArenaRequest(request);
		}
		else if(raceType == RaceType.Party)
		{
			PopulatePartyRequest(request);
		}
		else if(raceType == RaceType.DailyChallenge)
		{
			PopulateDailyChallengeRequest(request);
		}
		else if(raceType == RaceType.MapNode)
		{
			PopulateMapNodeRequest(request);
		}
		else
		{
			Logger.ErrorCh(LogChannels.RPC,"Invalid race type passed to SaveRaceResultCommand.PopulateRequest");
		}
	}

	private void PopulateArenaRequest(SaveRaceResultReq request)
	{
		request.arena = arenaTemplate.id;
		// The local player's row is found by clide. Its position drives both the arena rewards and
		// the session-goal update.
		int myPosition = ArrayUtils.Find(results, to => to.clide==profile.Clide).position;		
		profile.Arena.ApplyRewardsForPosition(myPosition, arenaTemplate, suppressSoftCurrencyReward, suppressHonorReward);
		profile.SessionGoals.UpdateSessionGoalFromRaceResult(myPosition);
	}

	private void PopulateDailyChallengeRequest(SaveRaceResultReq request)
	{
		request.eventId = dailyChallengeEventId;
		request.difficulty = dailyChallengeDifficulty;

		int myPosition = ArrayUtils.Find(results, to => to.clide==profile.Clide).position;
		DailyChallenge.ApplyRewardsForPosition(profile, myPosition, dailyChallengeEventId, dailyChallengeDifficulty);
	}

	private void PopulateMapNodeRequest (SaveRaceResultReq request)
	{
		if(nodeTemplate != null)
		{
			request.mapNodeId = nodeTemplate.id;

			int myPosition = ArrayUtils.Find(results, to => to.clide==profile.Clide).position;
			// Lower positions are better, and anything up to winPosition counts as a win. Example:
			// with winPosition 3, finishing 2nd earns softReward and completes the node, while
			// finishing 4th earns only softForLosing.
			if(myPosition <= nodeTemplate.winPosition)
			{
				// The suppress flag blocks only the soft currency. A win still grants the bonus
				// reward and completes the node.
				if(nodeTemplate.softReward > 0 && !suppressSoftCurrencyReward)
				{
					profile.Resources.AddSoft(nodeTemplate.softReward);
				}

				if(nodeTemplate.bonusReward != null)
				{
					profile.AddReward(nodeTemplate.bonusReward);
				}

				profile.MapProgress.CompletedNode(nodeTemplate);
			}
			else if(nodeTemplate.softForLosing > 0 && !suppressSoftCurrencyReward)
			{
				profile.Resources.AddSoft(nodeTemplate.softForLosing);
			}

			// A win on a node with a bonus reward queues the reward dialog. Otherwise the map
			// dialog is queued only when CalculateShouldShow, given whether the race was lost,
			// returns false.
			if(myPosition <= nodeTemplate.winPosition && nodeTemplate.bonusReward != null)
			{
				GenericRewardDialog.QueueForMapNodeComplete(nodeTemplate);
			}
			else if(!KartUpgradeReminderDialog.CalculateShouldShow(myPosition > nodeTemplate.winPosition))
			{
				MapMetaDialog.QueueShow(myPosition <= nodeTemplate.winPosition);
			}
		}
	}

	private void PopulatePartyRequest(SaveRaceResultReq request)
	{
		RaceRewardsTemplate[] partyRewardTemplates = Config.Shared.Settings.Multiplayer.partyRewards;
		// Each racer who matches a session multiplayer player gets a win for first place and the
		// party points of the template for their position. A position with no template adds no
		// points. Non-AI racers with no match are only logged.
		foreach (RaceResultTO raceResultTo in results)
		{
			PlayerMultiplayer multiplayer = ArrayUtils.Find(Session.Instance.Multiplayer.Players, multiplayer1 => multiplayer1.Profile.Clide == raceResultTo.clide);
			if(multiplayer != null)
			{
				PlayerStats stats = multiplayer.statistics;

				if(raceResultTo.position == 1)
				{
					stats.Incr(StatId.Wins, 1);
				}

				RaceRewardsTemplate template = ArrayUtils.Find(partyRewardTemplates, t => t.position == raceResultTo.position);
				if(template != null)
				{
					Logger.DebugCh(LogChannels.Multiplayer,"adding points"+stats.Clide, template.partyPoints);
					stats.Incr(StatId.Points, template.partyPoints);
				}
			}
			else if(raceResultTo.competitorType != CompetitorType.ai)
			{
				Logger.DebugCh(LogChannels.Multiplayer,"missing multiplayer" + raceResultTo.clide);
			}
		}
	}

	protected override void HandleResponse(SaveRaceResultResp response)
	{
		// Logs the gap between the old local power and the server's value before the local value
		// is overwritten.
		Logger.DebugCh("comms","Power changed", profile.Power - response.power, "new power", profile.Power);
		profile.Power = response.power;
	}

	public override void HandleMocked()
	{
		// Each opponent is compared with myResults.power, the power reported in the race result,
		// not with the running profile.Power. So every transfer is computed from the same starting
		// value.
		RaceResultTO myResults = ArrayUtils.Find(results, to => to.clide == profile.Clide);

		foreach (RaceResultTO result in results)
		{
			// Simulated remote players and the local player are skipped.
			if(result.clide != profile.Clide && result.competitorType != CompetitorType.simulatedRemotePlayer)
			{
				double ea = CalculateElo(myResults.power, result.power,Config.Shared.Settings.Multiplayer.offlineEloExponent);
				// Scores 1 only when the player finished strictly ahead; a tie or a loss scores 0.
				int sa = myResults.position < result.position ? 1 : 0;
				// Example: equal powers give ea 0.5, so a win transfers +0.5 times
				// offlineEloTransfer and a loss -0.5 times it. The int cast drops the fraction
				// toward zero.
				double transfer = CalculateTransfer(myResults.power, ea, sa);

				profile.Power += (int)transfer;

				Logger.DebugCh(LogChannels.World,"Elo transfer. power", myResults.power,
				      "opponent", result.power,
				      "prediction", ea,
				      "won", sa,
				      "transfer", transfer);
			}
		}

		Logger.DebugCh(LogChannels.World, "power", profile.Power);
		// Power is clamped so it never ends below the configured minimum.
		profile.Power = Math.Max(Config.Shared.Settings.Multiplayer.minPower, profile.Power);

		Session.Instance.Profile.Save();
	}

	private double CalculateTransfer(int power, double prediction, int result)
	{
		// Actual score minus expected score, scaled by the configured transfer factor.
		return (result - prediction) * Config.Shared.Settings.Multiplayer.offlineEloTransfer;
	}

	public static double CalculateElo(double Ra, double Rb, double exponentDiv)
	{
		// Expected score of A against B. Example with divisor 400, Ra 1400 and Rb 1000:
		// 10^3.5/(10^3.5+10^2.5) = 10/11 ≈ 0.909.
		double tmp1 = Math.Pow(10, Ra / exponentDiv);
		double tmp2 = Math.Pow(10, Rb / exponentDiv);
		return tmp1 / (tmp1 + tmp2);
	}
}
