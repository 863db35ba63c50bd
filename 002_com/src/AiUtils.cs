/*
 * Builds randomised AI race opponents from game config: it picks eligible karts, characters and an
 * AI group, then creates one competitor per group slot. GenerateSingleAi rolls each opponent's
 * power within its slot's range. It turns that into a target speed by blending the two configured
 * opponents nearest in power. It then picks the kart upgrade level whose max speed is closest to
 * that target, preferring levels whose passives suit the track's passive. GenerateAiProfiles
 * converts the same setups into PlayerProfile objects for a remote-AI match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using com.torvinex.orca.config;
using UnityEngine.EventSystems;
using com.torvinex.orca.model;

public class AiUtils
{
	public AiUtils()
	{
	}

	/// <summary>
	/// Kart pool: an explicit aiKarts list wins; otherwise every visible kart whose requirement
	/// value is below the next arena's is used, or every visible kart when no next arena exists.
	/// Group resolution runs in this order: aiGroup, then arena.aiGroup, then the last
	/// config.AiGroup entry whose Arena matches, then a generated fallback. If no group and no
	/// arena are given, the result is empty. With a group, slot p1 is always filled, even for count
	/// 0, and at most five slots (p1–p5) are used.
	/// </summary>
	public static List<CompetitorSetup> GenerateAiCompetitors(int eloScore, GameConfig config, int count, TrackTemplate track, ArenaTemplate arena, List<KartTemplate> aiKarts, AiGroupTemplate aiGroup)
	{
		List<CompetitorSetup> ai = new List<CompetitorSetup>();
		List<KartTemplate> karts = new List<KartTemplate>();
		if (aiKarts != null && aiKarts.Count > 0)
		{
			karts.AddRange(aiKarts);
		}
		else
		{
			if (arena != null)
			{
				ArenaTemplate nextArena = ProgressionUtils.GetNextArena(arena, config);
				foreach (KartTemplate kart in config.KartDatabase)
				{
					if (kart.visible)
					{
						if (nextArena == null || ProgressionUtils.GetRequirementValue(nextArena) > ProgressionUtils.GetRequirementValue(kart))
						{
							karts.Add(kart);
						}
					}
				}
			}
			else
			{
				Logger.Warn("No kart list and no arena provided when trying to generate AI");
			}
		}
		List<CharacterTemplate> characters = new List<CharacterTemplate>();
		foreach (CharacterTemplate character in config.CharacterDatabase)
		{
			if (character.visible)
			{
				characters.Add(character);
			}
		}
		AiGroupTemplate group = aiGroup;
		if(group == null)
		{
			if (arena != null)
			{
				group =  arena.aiGroup;
				if (group == null)
				{
					foreach(AiGroupTemplate potentialGroup in config.AiGroup)
					{
						if (potentialGroup.Arena == arena)
						{
							group = potentialGroup;
						}
					}
					if (group == null)
					{
						group = GenerateFallbackAiGroupTemplate();
					}
				}
			}
			else
			{
				Logger.Warn("No group and no arena provided when trying to generate AI");
			}
		}
		
		if (group != null)
		{
			ai.Add(GenerateSingleAi(eloScore, group.p1, karts, characters, track, group, 0, arena));
			if (count > 1)
			{
				ai.Add(GenerateSingleAi(eloScore, group.p2, karts, characters, track, group, 1, arena));
			}
			if (count > 2)
			{
				ai.Add(GenerateSingleAi(eloScore, group.p3, karts, characters, track, group, 2, arena));
			}
			if (count > 3)
			{
				ai.Add(GenerateSingleAi(eloScore, group.p4, karts, characters, track, group, 3, arena));
			}
			if (count > 4)
			{
				ai.Add(GenerateSingleAi(eloScore, group.p5, karts, characters, track, group, 4, arena));
			}
		}
		return ai;
	}

	public static List<PlayerProfile> GenerateAiProfiles(int eloScore, ArenaTemplate arena, GameConfig config, int count, TrackTemplate track)
	{
		List<PlayerProfile> profiles = new List<PlayerProfile>();
		List<CompetitorSetup> ai = GenerateAiCompetitors(eloScore, config, count, track, arena, null, null);
		foreach (CompetitorSetup setup in ai)
		{
			profiles.Add(CompetitorToProfile(setup));
		}

		return profiles;
	}

	/// <summary>
	/// Shuffling the shared kart list first randomises tie-breaking in SelectKartPath, which keeps
	/// the earliest of equally close levels.
	/// </summary>
	private static CompetitorSetup GenerateSingleAi(int baseElo, AiGroupMember groupMember, List<KartTemplate> karts, List<CharacterTemplate> characters, TrackTemplate track, AiGroupTemplate group, int index, ArenaTemplate arena)
	{
		Shuffle(karts);
		CompetitorSetup setup = new CompetitorSetup();
		setup.Clide = "clide_AI-" + index;
		setup.Character = characters[UnityEngine.Random.Range(0, characters.Count)];

		// Random.Range's int upper bound is exclusive, so the +1 makes eloUpperRange inclusive:
		// baseElo 1000 with -500/500 gives 500..1500.
		int elo = UnityEngine.Random.Range(baseElo + groupMember.eloLowerRange, baseElo + groupMember.eloUpperRange+1);
		setup.PlayerPower = elo;

		float speed = 20;
		float speedWater = 20;
		float speedAir = 20;
		float speedDirt = 20;
		float speedLightning = 20;

		AiOpponentTemplate opponentLower = null;
		AiOpponentTemplate opponentHigher = null;
		// Finds the nearest opponent strictly below and strictly above the rolled power among
		// opponents tagged with this group; one with exactly equal power is taken by neither side.
		foreach (AiOpponentTemplate opponent in Config.Shared.AiOpponent)
		{
			if(ArrayUtils.Contains(opponent.aiGroups, group))
			{
				if (opponent.elo < elo)
				{
					if (opponentLower == null || opponentLower.elo < opponent.elo)
					{
						opponentLower = opponent;
					}
				}
				if (opponent.elo > elo)
				{
					if (opponentHigher == null || opponentHigher.elo > opponent.elo)
					{
						opponentHigher = opponent;
					}
				}
			}
		}

		// Opponents belonging to the arena are searched only when the group yielded no neighbour
		// on either side.
		if (opponentHigher == null && opponentLower == null)
		{
			foreach (AiOpponentTemplate opponent in Config.Shared.AiOpponent)
			{
				if (opponent.Arena == arena)
				{
					if (opponent.elo < elo)
					{
						if (opponentLower == null || opponentLower.elo < opponent.elo)
						{
							opponentLower = opponent;
						}
					}
					if (opponent.elo > elo)
					{
						if (opponentHigher == null || opponentHigher.elo > opponent.elo)
						{
							opponentHigher = opponent;
						}
					}
				}
			}
		}
		
		if (opponentHigher != null && opponentLower != null)
		{
			// Blends each speed by where baseElo sits between the two neighbours: lower 1000/speed
			// 20 and higher 1400/speed 30 with baseElo 1100 gives t 0.25 and speed 22.5.
			// Mathf.Lerp clamps t to 0..1.
			speed = Mathf.Lerp(opponentLower.speed, opponentHigher.speed, (float) (baseElo - opponentLower.elo) / (opponentHigher.elo - opponentLower.elo));
			speedWater = Mathf.Lerp(opponentLower.speedWater, opponentHigher.speedWater, (float) (baseElo - opponentLower.elo) / (opponentHigher.elo - opponentLower.elo));
			speedDirt = Mathf.Lerp(opponentLower.speedDirt, opponentHigher.speedDirt, (float) (baseElo - opponentLower.elo) / (opponentHigher.elo - opponentLower.elo));
			speedAir = Mathf.Lerp(opponentLower.speedAir, opponentHigher.speedAir, (float) (baseElo - opponentLower.elo) / (opponentHigher.elo - opponentLower.elo));
			speedLightning = Mathf.Lerp(opponentLower.speedLightning, opponentHigher.speedLightning, (float) (baseElo - opponentLower.elo) / (opponentHigher.elo - opponentLower.elo));
		}
		else if (opponentHigher != null)
		{
			speed = opponentHigher.speed;
			speedWater = opponentHigher.speedWater;
			speedDirt = opponentHigher.speedDirt;
			speedAir = opponentHigher.speedAir;
			speedLightning = opponentHigher.speedLightning;
		}
		else if (opponentLower != null)
		{
			speed = opponentLower.speed;
			speedWater = opponentLower.speedWater;
			speedDirt = opponentLower.speedDirt;
			speedAir = opponentLower.speedAir;
			speedLightning = opponentLower.speedLightning;
		}
		
		// A terrain speed of 1 or less is treated as unset and replaced by the general speed.
		if (speedAir <= 1)
		{
			speedAir = speed;
		}
		if (speedDirt <= 1)
		{
			speedDirt = speed;
		}
		if (speedWater <= 1)
		{
			speedWater = speed;
		}
		if (speedLightning <= 1)
		{
			speedLightning = speed;
		}		

		float finalDesiredSpeed = 0;
		KartUpgradePathTemplate path = null;

		// A track is needed for matching, and forcing false here keeps SelectKartPath from reading
		// track.trackPassive on a null track.
		bool shouldUseMatched = UnityEngine.Random.Range(0f, 1f) < groupMember.preferredElementChance;

		if (track == null)
		{
		    shouldUseMatched = false;
		}

		path = SelectKartPath(karts, track, shouldUseMatched, speed, speedWater, speedAir, speedDirt, out finalDesiredSpeed);
		// If no level matches the track, the search is retried across every level.
		if (path == null)
		{
			if (shouldUseMatched)
			{
				path = SelectKartPath(karts, track, false, speed, speedWater, speedAir, speedDirt, out finalDesiredSpeed);
			}
		}
		
		if (path != null)
		{
			// Assigns the last kart whose upgrade path contains the chosen level.
			foreach (KartTemplate candidate in karts)
			{
				if (ArrayUtils.Contains(candidate.upgradePath.upgrades , path))
				{
					setup.Kart = candidate;
				}
			}
			setup.KartLevel = path.level;
			// Speed is a fraction of the level's top speed: a target of 22.5 on a level with
			// maxSpeed 25 gives 0.9.
			setup.Speed = finalDesiredSpeed / path.maxSpeed;
		}
		else
		{
			Logger.ErrorCh("config", ErrorCodes.Config, "Couldn't find a valid AI kart level for track " + track + " arena " + arena);
			setup.Kart = Config.Shared.KartDatabase[0];
			setup.KartLevel = 1;
		}

		if (setup.Kart != null)
		{
			List<KartSkinTemplate> skins = new List<KartSkinTemplate>();
			foreach (KartSkinTemplate skin in Config.Shared.KartSkin)
			{
				if (skin.kart == setup.Kart)
				{
					skins.Add(skin);
				}
			}
			if (skins.Count > 0)
			{
				// The range includes one extra value that leaves KartSkin unset: with 3 skins,
				// results 0–2 pick a skin and 3 keeps the default, a 1-in-4 chance. Tints below
				// work the same way.
				int res = UnityEngine.Random.Range (0, skins.Count + 1);
				if (res < skins.Count) {
					setup.KartSkin = skins [res];
				}
			}
			List<KartTintTemplate> tints = new List<KartTintTemplate>();
			foreach (KartTintTemplate tint in Config.Shared.KartTint)
			{
				if (tint.kart == setup.Kart)
				{
					tints.Add(tint);
				}
			}
			if (tints.Count > 0)
			{
				int res = UnityEngine.Random.Range (0, tints.Count + 1);
				if (res < tints.Count) {
					setup.KartTint = tints [res];
				}
			}
		}

		if (groupMember.ability != null)
		{
			setup.AiAbility = groupMember.ability;
		}
		else
		{
			setup.AiAbility = GenerateFallbackAbilityTemplate();
		}

		string name = NameGen.MakeName();
		if (DeviceSettings.DebugMode)
		{
			if (name.Length > 1)
			{
				// In debug mode, every letter after the first is lower-cased.
				name = name.Substring(0, 1) + name.Substring(1).ToLower();
			}
		}

		setup.Name = name;
		setup.Type = CompetitorType.ai;

		return setup;
	}

	/// <summary>
	/// Returns the upgrade level whose maxSpeed is nearest the desired speed. With preferMatched
	/// set, only levels sharing a passive with the track count, unless the track has no passive.
	/// For a matched passive, the target switches to the water speed if the passive boosts water
	/// driving, else the air speed for jump boosts, else the dirt speed for dirt boosts.
	/// </summary>
	private static KartUpgradePathTemplate SelectKartPath(List<KartTemplate> karts, TrackTemplate track, bool preferMatched, float desiredSpeed, float desiredSpeedWater, float desiredSpeedAir, float desiredSpeedDirt, out float finalDesiredSpeed)
	{
		// currentDesiredSpeed is reset for each candidate level, and finalDesiredSpeed reports the
		// speed that was compared against the chosen level.
		float currentDesiredSpeed = desiredSpeed;
		float chosenDesiredSpeed = desiredSpeed;

		float diff = float.MaxValue;
		KartUpgradePathTemplate ret = null;
		foreach (KartTemplate kart in karts)
		{
			foreach (KartUpgradePathTemplate upgrade in kart.upgradePath.upgrades)
			{
				KartPassiveTemplate trackPassive = DoesUpgradePathMatchTrack(upgrade, track);
				if (!preferMatched || trackPassive != null || track.trackPassive == null)
				{
					currentDesiredSpeed = desiredSpeed;
					if (trackPassive != null)
					{
						if (trackPassive.waterBehaviour != null && (trackPassive.waterBehaviour.speedAdd > 0 || trackPassive.waterBehaviour.speedMultiplier > 1))
						{
							currentDesiredSpeed = desiredSpeedWater;
						}
						else if (trackPassive.jumpBehaviour != null && (trackPassive.jumpBehaviour.speedAdd > 0 || trackPassive.jumpBehaviour.speedMultiplier > 1))
						{
							currentDesiredSpeed = desiredSpeedAir;
						}
						else if (trackPassive.dirtBehaviour != null)
						{
							if (trackPassive.dirtBehaviour.speedAdd > 0 || trackPassive.dirtBehaviour.speedMultiplier > 1) {
								currentDesiredSpeed = desiredSpeedDirt;
							}
						}

					}
					// The strict less-than keeps the first level found among equally close ones.
					if (Mathf.Abs(upgrade.maxSpeed - currentDesiredSpeed) < diff)
		            {
		                ret =  upgrade;
		                diff = Mathf.Abs(upgrade.maxSpeed - currentDesiredSpeed);
		                chosenDesiredSpeed = currentDesiredSpeed;
		            }
		        }
		    }
		}
		finalDesiredSpeed = chosenDesiredSpeed;
		return ret;
	}

	/// <summary>
	/// Walks the track passive's worksWithPassives in order and returns the first one equal to any
	/// of the level's three passives, or null when the track has no passive.
	/// </summary>
	private static KartPassiveTemplate DoesUpgradePathMatchTrack(KartUpgradePathTemplate kartUpgradePathTemplate, TrackTemplate track)
	{
		if (track != null && track.trackPassive != null)
		{
			foreach (KartPassiveTemplate passive in track.trackPassive.worksWithPassives)
			{
				if (passive == kartUpgradePathTemplate.primaryPassive)
				{
					return (passive);
				}
				if (passive == kartUpgradePathTemplate.secondPassive)
				{
					return (passive);
				}
				if (passive == kartUpgradePathTemplate.thirdPassive)
				{
					return (passive);
				}
			}
		}
		return null;
	}

	public static AiAbilityTemplate GenerateFallbackAbilityTemplate()
	{
		AiAbilityTemplate ability = new AiAbilityTemplate();
		ability.lateralSteeringThreshold = 0.01f;
		ability.obstaclesToConsider = 3;
		ability.findObstaclesNNodesAhead = 3;
		ability.steeringResponsiveness = 0.8f;
		ability.kartBlindSpot = 0.25f;
		ability.weaponFireChance = 0.99f;
        ability.altRouteDecisionAccuracy = 0.8f;
		return ability;
	}

	private static PlayerProfile CompetitorToProfile(CompetitorSetup setup)
	{
		PlayerProfile profile = new PlayerProfile();
		profile.RemoteAI = true;
		profile.Clide = setup.Clide;
		profile.Characters.SelectCharacter(setup.Character);

        profile.KartLevels.SetSelectedKart(setup.Kart.id);
		profile.KartLevels.ForceSetKartLevelForAi(setup.Kart.id , setup.KartLevel);
        profile.KartLevels.ForceSetKartSkinForAi(setup.Kart.id , setup.KartSkin);
		profile.KartLevels.ForceSetKartTintForAi(setup.Kart.id , setup.KartTint);
		profile.KartLevels.MultiplayerSetKartLevel(setup.Kart.id, setup.KartLevel);
		profile.AiSpeed = setup.Speed;
		profile.AiAbility = setup.AiAbility.id;
		profile.Name = setup.Name;
		profile.Power = setup.PlayerPower;
		return profile;
	}

	/// <summary>
	/// Every slot rolls within ±500 of the base power and prefers a track-matched level half of the
	/// time.
	/// </summary>
	private static AiGroupTemplate GenerateFallbackAiGroupTemplate()
	{
		Logger.ErrorCh("config", ErrorCodes.Config, "Had to generate fallback AI group template");
		AiGroupTemplate group = new AiGroupTemplate();
		
		group.p1 = new AiGroupMember();
		group.p1.eloLowerRange = -500;
		group.p1.eloUpperRange = 500;
		group.p1.preferredElementChance = 0.5f;
        group.p2 = new AiGroupMember();
		group.p2.eloLowerRange = -500;
		group.p2.eloUpperRange = 500;
		group.p2.preferredElementChance = 0.5f;
        group.p3 = new AiGroupMember();
		group.p3.eloLowerRange = -500;
		group.p3.eloUpperRange = 500;
		group.p3.preferredElementChance = 0.5f;
        group.p4 = new AiGroupMember();
		group.p4.eloLowerRange = -500;
		group.p4.eloUpperRange = 500;
		group.p4.preferredElementChance = 0.5f;
        group.p5 = new AiGroupMember();
		group.p5.eloLowerRange = -500;
		group.p5.eloUpperRange = 500;
		group.p5.preferredElementChance = 0.5f;
		
		return group;
	}

	/// <summary>
	/// Swaps each position n, from the end down, with a random index drawn from the whole list, not
	/// just 0..n.
	/// </summary>
	private static void Shuffle(List<KartTemplate> karts)
	{

        int n = karts.Count;
        while (n > 1)
        {
            n--;
			int k = UnityEngine.Random.Range(0, karts.Count);
			KartTemplate value = karts[k];
			karts[k] = karts[n];
			karts[n] = value;
        }
	}
}
