using UnityEngine;

#pragma warning disable 0649 // assigned by a serializer

/// <summary>
/// The race HUD panel between the pre-race animation and the race: its intro camera sweeps back
/// along the start grid over the lined-up karts (StartGrid, with its timing curve), and Continue is
/// raised once when the sweep ends, or at once when the panel has no sweep. The panel is only active
/// in PRERACEKARTINTRO, so the sweep runs only then. The skip button, shown only where CanSkip
/// allows, goes straight to the race.
/// </summary>
public class RaceHudPreRaceKartIntro : RaceHudBase
{
	public RaceCameraStartGrid StartGrid;
	public GameObject IntroCamera;
	public OrcaButton SkipButton;

	private bool continued;

	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);

		if (SkipButton != null)
		{
			SkipButton.gameObject.SetActive(CanSkip());
			SkipButton.onClick += OnSkip;
		}

		if (StartGrid != null && IntroCamera != null && world != null && world.Spline != null && world.Setup != null && world.Setup.Track != null)
		{
			StartGrid.Populate(IntroCamera, world.Spline, world.Setup.Track, Continue, world.Karts.Karts.Count);
		}
		else if (StartGrid != null)
		{
			// A sweep that cannot be placed is removed before its first Update.
			Destroy(StartGrid);
			StartGrid = null;
		}
	}

	public override void DoUpdate()
	{
		if (StartGrid == null)
		{
			Continue();
		}
	}

	private void Continue()
	{
		if (!continued)
		{
			continued = true;
			OnContinue();
		}
	}
}
