/*
 * End-of-race message panel. Each public Show or Set method runs CommonSetup, which removes the
 * steering wheel, writes the ordinal finish position and shows the honor awarded for that
 * position. The method then turns on its own extra widgets.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays a message at the end of a race.
/// </summary>
public class RaceHudPostRaceCustomMessage : RaceHudBase
{
	public OrcaTextSymbol RaceFinishPlacement;
	public GameObject MessageContainer;
	public OrcaTextSymbol Message;
	public OrcaButton ContinueButton;

	public GameObject ArenaMetaProgress;
	public GameObject HonorContainer;
	public OrcaTextSymbol HonorAmount;

	public void ShowSimple()
	{
		CommonSetup();
	}

	public void SetMessage(string message)
	{
		CommonSetup();

		if( MessageContainer != null )
		{
			MessageContainer.SetActive(true);
		}

		if( Message != null )
		{
			Message.text = message;
		}
	}

	public void ShowMetaProgress()
	{
		CommonSetup();

		if( ArenaMetaProgress != null )
		{
			ArenaMetaProgress.SetActive(true);
		}
        if (HonorContainer != null)
        {
            HonorContainer.SetActive(true);
        }
    }

	private void CommonSetup()
	{
		RaceHudSteeringWheel.Destroy();

		if( RaceFinishPlacement != null )
		{
			int position = kart.GetcurrentPosition();

			// An unknown position of 0 or below is only logged and is still passed to the ordinal
			// text.
			if (position <= 0)
				Logger.Error("Couldn't get the player's finish position");

			RaceFinishPlacement.SetText( StringUtils.AddOrdinalLoc(position) );
		}
        
        // show honor awarded
        com.torvinex.orca.config.ArenaRaceRewardTemplate reward = ProgressionUtils.GetRewardForPosition(kart.World.Setup.GetArena(), kart.GetcurrentPosition());
        // The honor container is shown here only for a positive honor reward; ShowMetaProgress
        // shows it whatever the reward.
        if (reward != null && 
            reward.honor > 0)
        {
            if (HonorAmount != null)
            {
                HonorAmount.text = "+" + reward.honor;
            }
            if (HonorContainer != null)
            {
                HonorContainer.SetActive(true);
            }
        }
	}

	public override void DoUpdate()
	{
		base.DoUpdate();

		if( ContinueButton != null )
		{
			// Continue can be pressed only once the world reaches AllPlayersFinished; this is
			// checked again on every update.
			ContinueButton.interactable = world.State == KartWorldState.AllPlayersFinished;
		}
	}
}
