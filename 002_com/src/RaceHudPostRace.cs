/*
 * Post-race HUD that switches between a results panel and one rewards panel as the race HUD state
 * changes. The first SetState into RESULTS or REWARDS runs Populate. Populate sets the finish
 * placement, then either hides the reward widgets for tutorial races or spawns the results prefab
 * plus at most one rewards prefab, chosen by world setup type and the honor feature flag. Spawned
 * panels forward their continue and quit events to this panel's own events. After that, SetState
 * toggles which panel is visible and passes the state on, while UpdateResults and UpdateRewards
 * drive the active panel each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649 // assigned by a serializer

public class RaceHudPostRace : RaceHudBase
{
	public GameObject RewardsLabel;
	public GameObject HonorHolder;
    public GameObject CoinsHolder;
    public GameObject HonorAnim;
    public GameObject CoinsAnim;
    public OrcaTextSymbol HonorAmount;
    public OrcaTextSymbol CoinsAmount;

	// Results
	public GameObject ResultsPrefab;
	/// <summary>
	/// Stays null in tutorial races that show just the position, since PopulateRewards is not run
	/// there.
	/// </summary>
	private RaceHudResults Results;
	
	// Rewards
	public GameObject RewardsPrefab;
	public GameObject RewardsHonorPrefab;
	public GameObject RewardsChallengePrefab;
	public GameObject RewardsMapNodePrefab;
	/// <summary>
	/// At most one of these four is set by PopulateRewards; all stay null when the setup matches no
	/// branch.
	/// </summary>
	private RaceHudRewards Rewards;
	private RaceHudRewardsHonor RewardsHonor;
	private RaceHudRewardsChallenge RewardsChallenge;
	private RaceHudRewardsMapNode RewardsMapNode;
	
	// Level up
	public GameObject LevelUpPrefab;
	
	public GameObject continueButton;
	
	public OrcaTextSymbol[] raceFinishPlacement;

    public GameObject PodiumContainer;
    public GameObject LoseContainer;

	// shares state
	public event System.Action EventOnShare;

	/// <summary>
	/// Limits Populate to a single run, so spawned prefabs are not duplicated when the state moves
	/// between RESULTS and REWARDS.
	/// </summary>
	private bool hasPopulated;

	public override void SetState (RaceHud.State newState)
	{
		if( newState == RaceHud.State.REWARDS ||
			newState == RaceHud.State.RESULTS )
		{
			if( !hasPopulated )
			{
				Populate();
				hasPopulated = true;
			}
		}
		// The honor and coin animations are only switched on, never off, so they stay active after
		// leaving REWARDS.
		if( newState == RaceHud.State.REWARDS )
		{

		    if (HonorAnim != null)
		    {
		        HonorAnim.SetActive(true);
		    }
		    if (CoinsAnim != null)
		    {
		        CoinsAnim.SetActive(true);
		    }
		}

		// The chain forwards the state to the one rewards panel that exists, shown only in
		// REWARDS; Rewards and RewardsHonor also need the honor flag off or on, matching how they
		// were spawned.
		if( RewardsMapNode != null )
		{
			RewardsMapNode.gameObject.SetActive( newState == RaceHud.State.REWARDS );
			RewardsMapNode.SetState(newState);
		}
		else if( RewardsChallenge != null )
		{
			RewardsChallenge.gameObject.SetActive (newState == RaceHud.State.REWARDS);
			RewardsChallenge.SetState (newState);
		}
        else if (Rewards != null)
        {
            Rewards.gameObject.SetActive(newState == RaceHud.State.REWARDS && !FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression));
            Rewards.SetState(newState);
        }
		else if( RewardsHonor != null )
		{
			RewardsHonor.gameObject.SetActive(newState == RaceHud.State.REWARDS && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression));
			RewardsHonor.SetState(newState);
		}

		if( Results != null )
		{
			Results.gameObject.SetActive (newState == RaceHud.State.RESULTS);
			Results.SetState (newState);
			
		}

		// continue button
		if( continueButton != null )
		{
			// Hidden during RESULTS and shown in every other state; UpdateResults can show it
			// again in a tutorial race.
			continueButton.SetActive(newState == RaceHud.State.RESULTS ? false : true);
		}
	}
	
	public void UpdateResults()
	{
		if( Results != null )
		{
			Results.DoUpdate();
		}

        // tutorial races show continue once all players have finished
        if (world.Setup.Tutorial != null && world.Setup.Tutorial.showJustPositionOnRaceResults && world.State == KartWorldState.AllPlayersFinished)
        {
            OnShowContinue();
        }

	}
	
	public void UpdateRewards()
	{
		if( RewardsHonor != null )
		{
			RewardsHonor.DoUpdate();
		}
		else if( Rewards != null )
		{
			Rewards.DoUpdate();
		}
		else if( RewardsChallenge != null )
		{
			RewardsChallenge.DoUpdate();
		}
		else if ( RewardsMapNode != null )
		{
			RewardsMapNode.DoUpdate();
		}
		// no rewards
		else
		{
			// With no rewards panel spawned, every call raises the continue event.
			OnContinue();
		}
	}

	private void OnShowContinue()
	{
		if( continueButton != null )
		{
			continueButton.SetActive( true );
		}
	}

	private void Populate()
	{
		int position = kart.GetcurrentPosition();
		
		// An unknown position of 0 or below is only logged; it still counts as a podium finish
		// below and is passed on to the ordinal text.
		if (position <= 0)
			Logger.Error("Couldn't get the player's finish position");
		
		// Positions 1 to 3 show the podium container; anything higher shows the lose container.
		if( PodiumContainer != null )
			PodiumContainer.SetActive(position <= 3);
		
		if( LoseContainer != null )
			LoseContainer.SetActive(position > 3);
		
		
		if( raceFinishPlacement != null )
		{
			string str = StringUtils.AddOrdinalLoc(position);
			
			foreach( OrcaTextSymbol symbol in raceFinishPlacement )
			{
				symbol.SetText( str );
			}
		}

        if (world.Setup.Tutorial != null && world.Setup.Tutorial.showJustPositionOnRaceResults)
        {
            // Tutorial races don't show rewards
            HideRewards();
        }
        else
        {
            PopulateRewards();
        }
	}

    private void PopulateRewards()
    {
        // results
        GameObject resultsGO = OrcaUtils.SpawnUIPrefabIntoContainer(
            ResultsPrefab, transform,
            OrcaUtils.SetSiblingType.FIRST, OrcaUtils.SetScaleType.ONE);
        // The results panel is always spawned here, before any rewards panel, and its continue and
        // quit are routed to this panel's events.
        resultsGO.SetActive(true);
        Results = resultsGO.GetComponent<RaceHudResults>();
        Results.SetParent(this);
        Results.Init(kart, world);
        Results.EventOnContinue += OnContinue;
        Results.EventOnQuit += OnQuit;


        // rewards

        // map node finish
        if( world.Setup != null &&
            world.Setup.Type == WorldSetup.SetupType.MapNode &&
            world.Setup.MapTemplate != null &&
            RewardsMapNodePrefab != null )
        {
            // Reached only for a MapNode setup that has a map template and a prefab; without them
            // no branch below matches either, so no rewards panel exists and UpdateRewards
            // continues at once.
            GameObject rewardsMapNodeGO = OrcaUtils.SpawnUIPrefabIntoContainer(
                RewardsMapNodePrefab, transform,
                OrcaUtils.SetSiblingType.FIRST, OrcaUtils.SetScaleType.STRETCH_TO_PARENT);
            rewardsMapNodeGO.SetActive(true);
            RewardsMapNode = rewardsMapNodeGO.GetComponent<RaceHudRewardsMapNode>();
            // A prefab without the component leaves RewardsMapNode null, which also makes
            // UpdateRewards continue immediately.
            if( RewardsMapNode != null )
            {
                RewardsMapNode.Init (kart, world);
                RewardsMapNode.EventOnContinue += OnContinue;
                RewardsMapNode.EventOnQuit += OnQuit;
            }
        }
        // daily challenge finish
        else if( world.Setup != null &&
            world.Setup.Type == WorldSetup.SetupType.DailyChallenge &&
            world.Setup.DlyChallengeTemplate != null &&
            world.Setup.DlyChallengeDifficultyTemplate != null &&
            RewardsChallengePrefab != null )
        {
            GameObject rewardsChallengeGO = OrcaUtils.SpawnUIPrefabIntoContainer(
                RewardsChallengePrefab, transform,
                OrcaUtils.SetSiblingType.FIRST, OrcaUtils.SetScaleType.STRETCH_TO_PARENT);
            rewardsChallengeGO.SetActive(true);
            RewardsChallenge = rewardsChallengeGO.GetComponent<RaceHudRewardsChallenge>();
            if( RewardsChallenge != null )
            {
                RewardsChallenge.Init (kart, world);
                RewardsChallenge.EventOnContinue += OnContinue;
                RewardsChallenge.EventOnQuit += OnQuit;
            }
        }
        // regular race finish
        else if (world.Setup != null &&
            world.Setup.Type == WorldSetup.SetupType.Multiplayer &&
            world.Setup.GetArena() != null )
        {
           
			// rewards honor
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression) )
            {
				// With the honor flag on, the honor panel is spawned, otherwise the plain rewards
				// panel; SetState later shows each only under the same flag value.
				GameObject rewardsHonorGO = OrcaUtils.SpawnUIPrefabIntoContainer(
					RewardsHonorPrefab, transform,
					OrcaUtils.SetSiblingType.FIRST, OrcaUtils.SetScaleType.STRETCH_TO_PARENT);
				rewardsHonorGO.SetActive (true);
				RewardsHonor = rewardsHonorGO.GetComponent<RaceHudRewardsHonor>();
				RewardsHonor.Init (kart, world);
				RewardsHonor.EventOnContinue += OnContinue;
				RewardsHonor.EventOnQuit += OnQuit;
			}
			// rewards
			else
			{
				GameObject rewardsGO = OrcaUtils.SpawnUIPrefabIntoContainer(
					RewardsPrefab, transform,
					OrcaUtils.SetSiblingType.FIRST, OrcaUtils.SetScaleType.STRETCH_TO_PARENT);
				rewardsGO.SetActive (true);
				Rewards = rewardsGO.GetComponent<RaceHudRewards>();
				Rewards.Init (kart, world);
				Rewards.EventOnContinue += OnContinue;
				Rewards.EventOnQuit += OnQuit;
			}
            
        }

        // If there are reward GameObjects, show them.
        if( FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression)
            && kart != null && kart.World.Setup != null 
            && kart.World.Setup.GetArena() != null 
            && kart.World.Setup.Type != WorldSetup.SetupType.DailyChallenge )
		{
            // Reached with the honor flag on, an arena set and a setup other than DailyChallenge;
            // every other case hides the widgets through HideRewards.
            if (RewardsLabel != null)
            {
                RewardsLabel.SetActive(true);
            }
            // Map nodes hide honor, coins and the label first, then show coins and the label only
            // when the position is within winPosition and softReward is above zero. For example,
            // with winPosition 3, 2nd place shows the coins while 4th shows nothing.
            if ( kart.World.Setup.Type == WorldSetup.SetupType.MapNode )
			{
                if( HonorHolder != null )
				    HonorHolder.gameObject.SetActive( false );
                if( CoinsHolder != null )
				    CoinsHolder.gameObject.SetActive( false );

                // disable reward label on map nodes so we can show just the coins with a pretty graphic
                if (RewardsLabel != null)
                    RewardsLabel.SetActive( false );

                if( kart.World.Setup.MapTemplate != null && 
                    kart.GetcurrentPosition() <= kart.World.Setup.MapTemplate.winPosition )
				{
					var softReward = kart.World.Setup.MapTemplate.softReward;

					if( softReward > 0 )
					{
                        if( RewardsLabel != null )
                            RewardsLabel.SetActive( true );
                        if( CoinsHolder != null )
                            CoinsHolder.SetActive( true );
						if( CoinsAmount != null )
							CoinsAmount.text = "+" + softReward;
					}
				}
			}
			else
			{
				// reward container
				var reward = ProgressionUtils.GetRewardForPosition( kart.World.Setup.GetArena(), kart.GetcurrentPosition() );
				// The arena reward for the finish position decides the widgets; when that position
				// has no reward, they keep their previous active state.
				if( reward != null )
				{
					if( reward.softCurrency > 0 )
					{
                        if (CoinsHolder != null)
                            CoinsHolder.SetActive (true);
						if( CoinsAmount != null )
							CoinsAmount.text = "+" + reward.softCurrency;
					}
					else
					{
                        if (CoinsHolder != null)
                            CoinsHolder.SetActive( false );
					}
                    
                    // The honor holder is shown whenever a reward exists. A positive honor reads
                    // like +5; zero or below is shown without a plus, like 0.
                    if( HonorHolder != null )
					    HonorHolder.SetActive( true );
					if( reward.honor > 0 )
					{
						if( HonorAmount != null )
                        	HonorAmount.text = "+" + reward.honor;
					}
					else
					{
						if( HonorAmount != null )
                        	HonorAmount.text = string.Empty + reward.honor;
					}
				}
			}
		}
		// hide if nothing to show
		else
		{
            HideRewards();
		}
    }


	/// <summary>
	/// Used both for tutorial races and when the reward summary conditions fail; it only
	/// deactivates the widgets and leaves the animations alone.
	/// </summary>
	private void HideRewards()
	{
		// hide reward container since there are no rewards
        if (RewardsLabel != null)
        {
            RewardsLabel.SetActive(false);
        }
        
        if (HonorHolder != null)
        {
            HonorHolder.SetActive(false);
        }

        if (CoinsHolder != null)
        {
            CoinsHolder.SetActive(false);
        }
	}

    
    /// <summary>
    /// Raises EventOnShare; nothing happens when there are no subscribers.
    /// </summary>
    public void DoShare()
    {
        if (EventOnShare != null)
            EventOnShare();

    }
}
