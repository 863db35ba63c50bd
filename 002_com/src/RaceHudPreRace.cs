using UnityEngine;

#pragma warning disable 0649 // assigned by a serializer

/// <summary>
/// The first race HUD panel. The world waits in PreRace with its race camera off while this panel
/// plays the track's pre-race animation (a camera flight over the track) under the track's name.
/// Continue is raised once, when the animation has run its length, or at once on a track without
/// one; the skip button, shown only where CanSkip allows, goes straight to the race.
/// </summary>
public class RaceHudPreRace : RaceHudBase
{
	public OrcaTextSymbol TrackName;
	public OrcaButton SkipButton;

	private GameObject preRaceAnimation;
	private float timeLeft;
	private bool continued;

	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);

		if (TrackName != null && world != null && world.Setup != null && world.Setup.Track != null)
		{
			TrackName.text = Lang.Tran(world.Setup.Track.name);
		}

		if (SkipButton != null)
		{
			SkipButton.gameObject.SetActive(CanSkip());
			SkipButton.onClick += OnSkip;
		}

		if (world != null && world.Setup != null && world.Setup.Track != null)
		{
			GameObject prefab = AssetLoader.GetInstance().Load<GameObject>(world.Setup.Track.preRaceAnimationPrefab);
			if (prefab != null)
			{
				preRaceAnimation = AssetLoader.Instantiate<GameObject>(prefab);
				// The animation's length is how long the panel stays up; with no clip it continues
				// on its first update.
				Animation animation = preRaceAnimation.GetComponentInChildren<Animation>();
				if (animation != null && animation.clip != null)
				{
					timeLeft = animation.clip.length;
				}
			}
		}
	}

	/// <summary>
	/// Leaving PRERACE removes the animation with its camera, so the next panel's camera takes over.
	/// </summary>
	public override void SetState(RaceHud.State newState)
	{
		if (newState != RaceHud.State.PRERACE && preRaceAnimation != null)
		{
			Destroy(preRaceAnimation);
			preRaceAnimation = null;
		}
	}

	public override void DoUpdate()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0 && !continued)
		{
			continued = true;
			OnContinue();
		}
	}
}
