/*
 * Loadout dialog for tutorial races, driven by the profile's tutorial race index. Start chooses
 * which exit buttons to show depending on whether the player must go straight to the loadout menu.
 * When the current tutorial race has a custom message, Start swaps the track display for that
 * message and removes the power level widget. The populate methods build fresh kart data on every
 * call and show the tutorial race's track, and ReadyClick starts the tutorial race.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class LoadOutMenuTutorial : LoadOutMenu
{
	[SerializeField]
	private GameObject CanExitButtons;
	[SerializeField]
	private GameObject CannotExitButtons;

	[SerializeField]
	private GameObject TrackDisplay;
	[SerializeField]
	private GameObject CustomMessageDisplay;
	[SerializeField]
	private OrcaTextSymbol CustomMessageText;

	protected override void Start()
	{
		const bool kShouldGoStraightToLoadoutMenu = true;
		base.Start();

		GameObjectUtils.SetActiveIfExists(CanExitButtons, !TutorialUtils.ShouldGoStraightToLoadoutMenu());
		GameObjectUtils.SetActiveIfExists(CannotExitButtons, TutorialUtils.ShouldGoStraightToLoadoutMenu() == kShouldGoStraightToLoadoutMenu);

		if (Session.HasProfile)
		{
			var tutorialProgress = Session.Instance.Profile.TutorialProgress;
			int tutorialRaceIndex = tutorialProgress.GetTutorialRaceIndex();
			var tutorialRace = TutorialUtils.GetTutorialRace(tutorialRaceIndex);
			if (null != tutorialRace && null != tutorialRace.loadOutCustomMessage)
			{
				GameObjectUtils.SetActiveIfExists(TrackDisplay, false);
				GameObjectUtils.SetActiveIfExists(CustomMessageDisplay, true);
				if (null != CustomMessageText)
				{
					CustomMessageText.text = Lang.Tran(tutorialRace.loadOutCustomMessage);
				}

				if (null != PowerLevel)
				{
					Destroy(PowerLevel.gameObject);
					// PowerLevel is cleared after being destroyed so that the null check in
					// PopulateKartAndCharacter skips it from then on.
					PowerLevel = null;
				}
			}

			if (tutorialRaceIndex == 2)
			{
				OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.MetaMenuLoads);
			}
		}


	}

	public override void PopulateKartAndCharacter()
	{
		// Kart data is not cached here, so each call starts again from the profile's available
		// karts.
		var loadoutData = profile.KartLevels.GetAvailableKarts();
		PopulateKartAndCharacter(loadoutData);

		if (null != PassiveSymbols)
		{
			foreach (var p in PassiveSymbols)
			{
				if (null != p)
				{
					p.Populate(loadoutData, null);
				}
			}
		}

		if (null != PowerLevel)
		{
			PowerLevel.Populate(profile, loadoutData.GetSelectedKart().id);
		}
	}

	public override void PopulateTrack()
	{
		var tutorialRaceIndex = profile.TutorialProgress.GetTutorialRaceIndex();
		var race = TutorialUtils.GetTutorialRace(tutorialRaceIndex);
		PopulateTrack(race.track);
	}

	public override void ReadyClick()
	{
		Session.Instance.Scenes.GoToTutorialRace(Session.Instance.Profile);
	}

	public static void Show()
	{
		RootUI.Instance.AddDialogAsset<LoadOutMenuTutorial>(Config.Shared.Settings.UI.tutorialLoadoutMenu);
	}
}
