/*
 * Fills the post-race results list and drives the continue button while the results screen is
 * shown. Each frame, both DoUpdate and the Unity Update callback copy the world's karts, sort them
 * by race position and hand one kart to each RaceFinishElements slot. The reward data for each
 * slot is chosen by world setup: map node, daily challenge, arena, or party points as a fallback.
 * Init must run first: it wires the continue button, caches the party rewards table that
 * PointsForPosition searches, and sets the share button's visibility. OnContinue sets isClosing,
 * after which DoUpdate stops rewriting the button.
 */
using System;
using System.Collections.Generic;
using com.torvinex.orca.config;
using UnityEngine;

public class RaceHudResults : RaceHudBase
{
	/// <summary>
	/// One slot per finishing place; slots beyond the number of karts are hidden.
	/// </summary>
	public RaceFinishedPlayerSymbol[] RaceFinishElements;
	public OrcaButton continueButton;

	public GameObject ShareButton;

	/// <summary>
	/// Cached in Init from the multiplayer settings; PointsForPosition searches it by position.
	/// </summary>
	RaceRewardsTemplate[] partyRewards;
	/// <summary>
	/// Set by OnContinue so DoUpdate stops overwriting the continue button's state and text.
	/// </summary>
	private bool isClosing;
	/// <summary>
	/// Set through SetParent; ShareClicked does nothing while it is null.
	/// </summary>
	private RaceHudPostRace parentHud;
	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);

		// initialise continue button
		this.continueButton.onClick += OnContinue;
		partyRewards = Config.Shared.Settings.Multiplayer.partyRewards;

		// The share button is optional; when present it is shown only if TelvaLix.CanShare reports
		// true.
		if (ShareButton != null) {
			ShareButton.SetActive (TelvaLix.CanShare ());
		}
	}

	public void SetParent (RaceHudPostRace parent) {
		parentHud = parent;
	}

	public override void DoUpdate ()
	{
		// World and kart come from Init, so nothing is drawn before Init has run.
		if(world == null || kart == null) {
			return;
		}
		this.PopulateKartResults ();

		if (!isClosing) {
			// During the race's finishing wait the button is disabled and shows the countdown;
			// otherwise it is enabled and reads continue. The interactable checks only skip
			// redundant assignments.
			if (this.world.IsRaceFinishingWaitState ()) {
				if(this.continueButton.interactable) {
					this.continueButton.interactable = false;
				}
				this.continueButton.text = Lang.Tran ("race.ends.in", new Dictionary<string, string>{
					{ "time", DateUtils.CreateShortTimeSpanString (this.world.GetRaceFinishingTimeLeft (), string.Empty) }
				}, "RACE ENDS IN [time]");
			} 
			else {
				if (!this.continueButton.interactable) {
					this.continueButton.interactable = true;
				}
				this.continueButton.text = Lang.Tran ("continue", "CONTINUE");
			}
		}
	}

	private void PopulateKartResults()
	{
		List<KartEntity> karts = this.world.Karts.Karts;
		// Sorting a copy leaves the world's own kart list in its original order.
		List<KartEntity> orderedList = new List<KartEntity>();
		orderedList.AddRange (karts);

		// Orders ascending by position, so first place lands in slot 0; for positions 3 and 1 the
		// comparison gives 2, placing the second kart first.
		orderedList.Sort (delegate(KartEntity a, KartEntity b) {
			return Mathf.RoundToInt((float)(a.GetcurrentPosition() - b.GetcurrentPosition()));
		});

		this.PopulateRaceFinishElemets (orderedList);
	}
	
	/// <summary>
	/// Marks the screen as closing after the base handling; continuing before all players have
	/// finished is still allowed but is logged as an error.
	/// </summary>
	protected override void OnContinue()
	{
		base.OnContinue ();
		isClosing = true;

		if (this.world.State != KartWorldState.AllPlayersFinished) {
			Logger.ErrorCh("World", "We are allowing the player to continue from the race results screen before we've reached: 'KartWorldState.AllPlayersFinished'. Continuing.");
		}
	}

	/// <summary>
	/// Slot i shows the kart at index i; with 8 slots and 5 karts, slots 5 to 7 are hidden. The
	/// first setup branch that matches decides what reward data reaches SetResult.
	/// </summary>
	private void PopulateRaceFinishElemets (List<KartEntity> ordered) {
		if (this.RaceFinishElements != null) {
			for (int i = 0; i < this.RaceFinishElements.Length; i++) {
				if (i < ordered.Count) {
					KartEntity kart = ordered[i];

					// PopulateKart
					if (this.world != null && this.world.Setup != null && 
						this.world.Setup.Type == WorldSetup.SetupType.MapNode && 
						this.world.Setup.MapTemplate != null) {
						GenericRewardTemplate currencies = null;
						// Only karts at or above the node's win position get a reward: the bonus
						// reward if set, else a reward holding just the soft amount, else none.
						// With winPosition 3, positions 1 to 3 qualify.
						if (kart.GetcurrentPosition() <= this.world.Setup.MapTemplate.winPosition) {
							if(this.world.Setup.MapTemplate.bonusReward != null) {
								currencies = this.world.Setup.MapTemplate.bonusReward;
							} else if(this.world.Setup.MapTemplate.softReward > 0) {
								currencies = new GenericRewardTemplate();
								currencies.soft = this.world.Setup.MapTemplate.softReward;
							}	
						}

						RaceFinishElements [i].SetResult (
							kart.Owner, 
							kart.GetcurrentPosition(), 
							kart.Owner.Name, 
							kart.GetTotalTime (), 
							kart.HasFinishedRace (), 
							kart.IsPlayerControlled (), 
							0,
							false,
							false,
							currencies);
					} else if (this.world != null && this.world.Setup != null && 
						this.world.Setup.DlyChallengeDifficultyTemplate != null &&
						this.world.Setup.DlyChallengeDifficultyTemplate.rewards != null) {
						RewardSetTemplate rewardsTemplate = this.world.Setup.DlyChallengeDifficultyTemplate.rewards;
						
						if (rewardsTemplate != null) {
							// The reward set is looked up by this kart's position, so each row
							// shows its own prize.
							GenericRewardTemplate currency = DailyChallenge.GetRewardForPosition (rewardsTemplate, kart.GetcurrentPosition());
							
							RaceFinishElements [i].SetResult (
								kart.Owner, 
								kart.GetcurrentPosition(), 
								kart.Owner.Name, 
								kart.GetTotalTime (), 
								kart.HasFinishedRace (), 
								kart.IsPlayerControlled (), 
								0,
								false,
								false,
								currency);
						}	
					} else if(this.world != null && this.world.Setup != null && this.world.Setup.GetArena() != null) {
						// Arena results
						ArenaRaceRewardTemplate rewardForPosition = ProgressionUtils.GetRewardForPosition(this.world.Setup.GetArena (), kart.GetcurrentPosition());
						bool showHonor = false;
						int honorValue = 0;
						// Honor is shown only when the position's reward has nonzero honor and
						// honor progression is enabled; otherwise 0 is passed with showHonor
						// false.
						if(rewardForPosition != null && rewardForPosition.honor != 0 && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression)) {
							showHonor = true;
							honorValue = rewardForPosition.honor;
						}

						RaceFinishElements [i].SetResult (kart.Owner, kart.GetcurrentPosition(), kart.Owner.Name, kart.GetTotalTime (), kart.HasFinishedRace (), kart.IsPlayerControlled (), 
						                                  honorValue, true, showHonor, null, false);
					} else {
						// Fallback for every other setup: party points looked up by position in
						// the cached table.
						RaceFinishElements [i].SetResult (
							kart.Owner, 
							kart.GetcurrentPosition(), 
							kart.Owner.Name, 
							kart.GetTotalTime (), 
							kart.HasFinishedRace (), 
							kart.IsPlayerControlled (), 
							this.PointsForPosition(kart.GetcurrentPosition()),
							true);
					}
				} else {
					this.RaceFinishElements[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Refills the list from Unity's own frame loop as well as from DoUpdate.
	/// </summary>
	private void Update() {
		this.PopulateKartResults ();		
	}

	/// <summary>
	/// Linear search of partyRewards for the entry whose position matches; returns 0 when no entry
	/// matches.
	/// </summary>
	private int PointsForPosition (int position) {
		RaceRewardsTemplate template = ArrayUtils.Find<RaceRewardsTemplate> (this.partyRewards, (RaceRewardsTemplate template) => {
			return (template.position == position);
		});

		if (template != null) {
			return template.partyPoints;
		}
	
		return 0;
	}

	public void ShareClicked() {
		if(parentHud != null) {
			parentHud.DoShare ();
		}
	}
}
