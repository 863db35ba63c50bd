/*
 * Picks daily challenge templates by their time window, resolves the kart loadout and the
 * finishing-position reward for a chosen difficulty, and prices retries. The two lookups of
 * current and next challenge first require the daily-challenge feature flag, then compare each
 * template's startTime and endTime with the caller-supplied now. Rewards are applied by finding
 * the template by id, choosing its difficulty template, mapping positions 1 to 6 onto a reward
 * slot and adding that reward to the profile. Retry cost reads per-difficulty attempt counters
 * from the profile's challenge state, which are zeroed whenever the asked-for challenge id differs
 * from the stored event id.
 */
using System;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using JsonFx.Json;
using System.Linq;


public static class DailyChallenge
{
	public static DailyChallengeTemplate GetTodaysChallenge(DailyChallengeTemplate[] challenges, DateTime now)
	{
		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.DailyChallengesEnabled))
			return null;
		
		// The internal scan returns the first active template in array order, so when windows
		// overlap the earlier array entry wins.
		DailyChallengeTemplate challenge = GetTodaysChallengeInternal(challenges, now);

		if (challenge != null && IsChallengeActive(challenge, now))
			return challenge;
		
		return null;
	}

	public static DailyChallengeTemplate GetNextChallenge(DailyChallengeTemplate[] challenges, DateTime now)
	{
		// A null array returns null before the feature flag is consulted.
		if (challenges == null) return null;


		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.DailyChallengesEnabled))
			return null;
		
		DailyChallengeTemplate nextChallenge = null;
		int count = challenges.Length;
		// Keeps the template with the earliest startTime strictly after now; because the
		// comparison is strict, a tie keeps the earlier array entry. Example: starts at 09:00 and
		// 10:00 with now 08:00 gives the 09:00 one.
		for (int i = 0; i < count; ++i)
		{
			var challenge = challenges[i];
			if (IsFutureChallenge(challenge, now))
			{
				if (nextChallenge == null)
					nextChallenge = challenge;
				else if (challenge.startTime < nextChallenge.startTime)
					nextChallenge = challenge;
			}
		}
		return nextChallenge;
	}

	public static KartLoadoutData GetLoadoutData(DailyChallengeTemplate challenge, DailyChallengeDifficulty difficulty)
	{
		UserProfile profile = null;
		// The profile is read only when a session exists and has a profile; otherwise the method
		// returns null.
		if (Session.Exists && Session.HasProfile)
			profile = Session.Instance.Profile;

		if (challenge != null && profile != null)
		{
			DailyChallengeRequirement requirement = null;
			// Any other difficulty value, such as NA, leaves requirement null, so the full list of
			// available karts is returned.
			switch (difficulty)
			{
				case DailyChallengeDifficulty.Easy:
					requirement = challenge.easy == null ? null : challenge.easy.requirement;
					break;
				case DailyChallengeDifficulty.Medium:
					requirement = challenge.medium == null ? null : challenge.medium.requirement;
					break;
				case DailyChallengeDifficulty.Hard:
					requirement = challenge.hard == null ? null : challenge.hard.requirement;
					break;
			}
				
			// When the profile has no KartLevels the method falls through to return null.
			if (profile.KartLevels != null)
			{
				if (requirement != null && requirement.requirements != null)
				{
					return profile.KartLevels.GetAvailableKartsMeetingRequirements(requirement.requirements);
				}
				else
				{
					return profile.KartLevels.GetAvailableKarts();
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for a null difficulty template, null rewards or any position outside 1 to 6.
	/// </summary>
	private static GenericRewardTemplate GetRewardForPosition(DailyChallengeTemplate dailyChallenge, int position, DailyChallengeDifficultyTemplate difficulty)
	{
		if (difficulty != null && difficulty.rewards != null)
		{
			switch (position)
			{
				case 1:
					return difficulty.rewards.p1Reward;
				case 2:
					return difficulty.rewards.p2Reward;
				case 3:
					return difficulty.rewards.p3Reward;
				case 4:
					return difficulty.rewards.p4Reward;
				case 5:
					return difficulty.rewards.p5Reward;
				case 6:
					return difficulty.rewards.p6Reward;
			}
		}
		return null;
	}

	public static void ApplyRewardsForPosition(UserProfile profile, DailyChallengeTemplate[] challenges, int position, 
		string dailyChallengeId, DailyChallengeDifficulty difficulty)
	{
		var dailyChallenge = ArrayUtils.Find(challenges, c => c.id == dailyChallengeId);

		if (dailyChallenge == null)
			return;

		// Any difficulty other than Easy or Medium, including NA, selects the hard template.
		DailyChallengeDifficultyTemplate diffTemplate = difficulty == DailyChallengeDifficulty.Easy ? dailyChallenge.easy :
				difficulty == DailyChallengeDifficulty.Medium ? dailyChallenge.medium : dailyChallenge.hard;

		var reward = GetRewardForPosition(dailyChallenge, position, diffTemplate);
		// A missing reward for the position adds nothing to the profile.
		if (reward != null)
		{
			profile.AddReward(reward);
		}
	}

	public static void ApplyRewardsForPosition(UserProfile profile, int position, string dailyChallengeId,
		DailyChallengeDifficulty difficulty)
	{
		// Uses the challenge list from the shared config.
		ApplyRewardsForPosition(profile, Config.Shared.DailyChallenges, position, dailyChallengeId, difficulty);
	}

	public static int GetRetryCost(UserProfile profile, DailyChallengeTemplate challenge, DailyChallengeDifficultyTemplate difficulty)
	{
		// The difficulty enum is recovered from which of the challenge's templates was passed in.
		return GetRetryCost(profile.DailyChallengeState, difficulty.retryCosts, GetDifficulty(challenge, difficulty), challenge.id);
	}

	public static DailyChallengeDifficulty GetDifficulty(
		DailyChallengeTemplate challenge,
		DailyChallengeDifficultyTemplate diffTemplate)
	{
		// Checks easy, then medium, then hard; a null challenge or a template matching none of
		// them gives NA.
		DailyChallengeDifficulty difficulty = DailyChallengeDifficulty.NA;

		if (challenge != null)
		{
			if (diffTemplate == challenge.easy)
				difficulty = DailyChallengeDifficulty.Easy;
			else if (diffTemplate == challenge.medium)
				difficulty = DailyChallengeDifficulty.Medium;
			else if (diffTemplate == challenge.hard)
				difficulty = DailyChallengeDifficulty.Hard;
		}
		return difficulty;
	}

	public static int GetRetryCost(DailyChallengeState userData, DailyChallengeRetryCost costs, DailyChallengeDifficulty difficulty, string challengeId)
	{
		// No stored challenge state means a free retry.
		if (userData == null)
			return 0;

		// A different challenge clears all three counters and costs nothing; EventId itself is not
		// updated here.
		if (challengeId != userData.EventId)
		{
			userData.EasyCount = 0;
			userData.MediumCount = 0;
			userData.HardCount = 0;
			return 0;
		}

		int count = 0;
		switch (difficulty)
		{
			case DailyChallengeDifficulty.Easy:
				count = userData.EasyCount;
				break;

			case DailyChallengeDifficulty.Medium:
				count = userData.MediumCount;
				break;

			case DailyChallengeDifficulty.Hard:
				count = userData.HardCount;
				break;
		}

		// The attempt count is clamped to the last entry, so attempts past the end repeat the
		// final cost. Example: cost [0, 10, 25] with HardCount 5 gives index min(5, 2) = 2, so 25;
		// NA leaves count 0 and gives cost[0].
		int index = System.Math.Min(count, costs.cost.Length - 1);

		return costs.cost[index];
	}

	private static DailyChallengeTemplate GetTodaysChallengeInternal(DailyChallengeTemplate[] challenges, DateTime now)
	{
		if (challenges != null)
		{
			var count = challenges.Length;
			for (int i = 0; i < count; ++i)
			{
				var challenge = challenges[i];
				if (IsChallengeActive(challenge, now))
				{
					return challenge;
				}
			}
		}

		return null;
	}

	private static bool IsFutureChallenge(DailyChallengeTemplate challenge, DateTime now)
	{
		// Strict comparison: a template starting exactly at now is not future.
		if (challenge.startTime > now)
		{
			return true;
		}

		return false;
	}
		
	private static bool IsChallengeActive(DailyChallengeTemplate challenge, DateTime now)
	{
		// Both bounds are strict, so at exactly startTime or endTime the challenge is neither
		// active nor future.
		return challenge.startTime < now && challenge.endTime > now;
	}

	public static TimeSpan GetTimeUntilStart(DailyChallengeTemplate challenge, DateTime now)
	{
		// Negative once the challenge has started.
		return challenge.startTime - now;
	}

	public static TimeSpan GetTimeUntilEnd(DailyChallengeTemplate challenge, DateTime now)
	{
		// Negative once the challenge has ended.
		return challenge.endTime - now;
	}

	/// <summary>
	/// Same position-to-slot mapping as the private overload, but with no null check on the
	/// template.
	/// </summary>
	public static GenericRewardTemplate GetRewardForPosition(this RewardSetTemplate template, int position)
	{
		switch (position)
		{
			case 1:
				return template.p1Reward;
			case 2:
				return template.p2Reward;
			case 3:
				return template.p3Reward;
			case 4:
				return template.p4Reward;
			case 5:
				return template.p5Reward;
			case 6:
				return template.p6Reward;
		}
		return null;
	}
}
