/*
 * Level-up HUD panel: Init fills the level bar and the XP text from the race result, and DoUpdate
 * raises EventOnShowContinue once more than one second has passed since the last SetState.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649 // assigned by a serializer

public class RaceHudLevelUp : RaceHudBase
{
	public OrcaTextSymbol XpText;

	public PlayerLevelSymbol levelUpBar;
    private float stateTimer;

	public event System.Action EventOnShowContinue;

	public override void Init( KartEntity kart, KartWorld world )
	{
		base.Init( kart, world );

	    if (levelUpBar != null)
	    {
	        levelUpBar.DisablePlayer();
	        // The bar is first set to the pre-race level and XP portion with the third argument
	        // false, then to the profile's current level with it true.
	        levelUpBar.SetValue(world.Setup.GetPreRaceLevel(), world.Setup.GetPreRaceXpPortion(), false, 0f);
	        levelUpBar.SetValue(Session.Instance.Profile.XpLevel.GetLevel(),
	            Session.Instance.Profile.XpLevel.GetXpAsProportionOfNextLevel(), true, 0f);
	    }

	    if (XpText != null)
	    {
            int xpAwarded = 0;

            if (world.Setup.GetArena() != null)
            {
                int position = kart.GetcurrentPosition();

                com.torvinex.orca.config.ArenaRaceRewardTemplate reward = ProgressionUtils.GetRewardForPosition(world.Setup.GetArena(), position);
                if (reward != null)
                {
                    xpAwarded = reward.xp;
                }
            }

            // No arena, no reward for the position, or zero XP hides the text instead of showing
            // an amount.
            if (xpAwarded > 0)
            {
                XpText.SetText(Lang.Tran("xp-amount", new System.Collections.Generic.Dictionary<string, string>{{"quantity", StringUtils.AddCommasToInt(xpAwarded)}}, "[quantity] XP"));
            }
            else
            {
                XpText.gameObject.SetActive(false);
            }
        }
	}

	public override void SetState (RaceHud.State newState)
	{
		base.SetState (newState);
		
		stateTimer = Time.time;
	}
	
	public override void DoUpdate()
	{
		// Fires on every update after the delay, not once; if SetState was never called the timer
		// is 0, so it fires once Time.time passes 1.
		if( Time.time > stateTimer + 1 )
		{
		    if (EventOnShowContinue != null)
		    {
		        EventOnShowContinue();
		    }
		}
	}
}
