/*
 * Drives the in-race heads-up display for one local kart: Init wires world events, countdown
 * callbacks, debug and spectator visibility, tutorial-driven element visibility and optional
 * on-screen steer and fire buttons, then DoUpdate is called each frame to refresh the text, lap
 * and final-lap markers, target reticule, weapon holder, passive and screen effects. Several
 * tutorials also run from DoUpdate as small state machines and share one way of pausing. They set
 * the global Time.timeScale to 0.01 and call SetPauseState(true), then restore 1.0 and
 * SetPauseState(false) to resume. Because the time scale is global, only one of these pauses
 * should be active at a time. The weapon tutorial pause is started by a coroutine and ended when
 * the held weapon is used.
 */
using com.torvinex.assets;
using com.torvinex.orca.config;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca;
using com.torvinex.unityui;

public class RaceHudRace : RaceHudBase
{
	public GameObject ShowWhenPaused;
	public GameObject HideWhenPaused;
	public GameObject[] HideWhenUsingWeaponButton;
	public GameObject FallOffScreenWipe;
	public GameObject FinalLapPopup;
	public GameObject FinalLapIndicator;
	public OrcaTextSymbol LapTime;
	public OrcaTextSymbol Position;
	public OrcaTextSymbol PositionOrdinal;
	public OrcaTextSymbol Info;
	public RaceHudWeaponHitInfo WeaponInfo;
	
	public OrcaTextSymbol LapCount;
	public OrcaTextSymbol Speedo;
	public RacePositionMapIndicatorSymbol MapIndicator;
	public OrcaAnimationSequencer CountdownSequencer;
	public OrcaAnimationSequencer GoSequencer;
	public GameObject WeaponHolder;
	public GameObject WeaponHolderBackground;
	public UIAnimSequence WeaponHolderSequencer;
	public UIAnimSequence WeaponHolderButtonSequencer;
	public RawImage WeaponImage;
	public GameObject RaceFinishingPopup;
	public OrcaTextMeshProSymbol RaceFinishingLabel;
	public GameObject PassiveContainer;
	public OrcaTextSymbol PassiveText;
	public RaceHudControlTutorial ControlTutorial;
	public RaceHudWeaponTutorial WeaponTutorial;
	public GameObject ObscureScreenBuff;

	[SerializeField]
	private GameObject quitBtn;
	[SerializeField]
	private GameObject spectatingGO;
	[SerializeField]
	private GameObject[] debugObjs;

	/// <summary>
	/// Created lazily from the configured prefab the first time a target kart view exists, then
	/// reused and only toggled.
	/// </summary>
	private GameObject TargetReticule;
	/// <summary>
	/// The weapon seen on the previous frame; a pickup is detected when the current weapon differs
	/// from it.
	/// </summary>
	private WeaponTemplate lastWeapon;
	public float WeaponPauseWaitTime = 2.25f;
	/// <summary>
	/// Number of weapon tutorials shown this race, incremented by ShowTutorial through its ref
	/// parameter; 0 and 1 mark the first and second pickups.
	/// </summary>
	private int hasShownWeaponTutorial = 0;
	/// <summary>
	/// Set by the PauseForWeaponTutorial coroutine and cleared when the held weapon becomes null;
	/// while set, CheckHeavyTutorial does nothing.
	/// </summary>
	private bool isPausedForWeaponTutorial = false;
	private bool isFirstTutorialRaceAndFirstLapComplete = false;
	private bool showingWeaponTutorial = false;

	/// <summary>
	/// Steps of the two-part boost pad tutorial: wait for the race to start, wait for a travelled
	/// distance, hold the slowdown until the player steers, then repeat for the second part.
	/// </summary>
	private enum BoostPadTutorial
	{
		WAIT_RACING,
		WAIT_FIRST,
		ACTIVE_FIRST,
		WAIT_SECOND,
		ACTIVE_SECOND,
		DONE,
	};
	private BoostPadTutorial boostPadTutorialState = BoostPadTutorial.WAIT_RACING;
	private float boostPadTutorialTime = 0.0f;
	private float boostPadTutorialSteerStart = 0.0f;

	private enum WeaponBoxTutorial
	{
		WAIT_RACING,
		WAITING,
		ACTIVE,
		DONE,
	};
	private WeaponBoxTutorial weaponBoxTutorialState = WeaponBoxTutorial.WAIT_RACING;
	private float weaponBoxTutorialTime = 0.0f;

	#region UIElements
	[SerializeField]
	private GameObject WeaponButtonContainer;
	[SerializeField]
	private OrcaImageButton WeaponButton;
	[SerializeField]
	private OrcaImageButton LeftSteerButton;
	[SerializeField]
	private OrcaImageButton RightSteerButton;
	#endregion UIElements

	#region Set Up
	/// <summary>
	/// Hides the final-lap popup and puts the paused and unpaused groups in their running state
	/// before the first frame.
	/// </summary>
	void Start()
	{
		if (FinalLapPopup != null)
		{
			FinalLapPopup.gameObject.SetActive(false);
		}
		SetPauseState(false);
	}

	/// <summary>
	/// Runs whenever the HUD is disabled, not only on destroy.
	/// </summary>
	public virtual void OnDisable()
	{
		//tear down steering wheel on exit (e.g. when misc scenes are invoked, like the simulator, world view)
		RaceHudSteeringWheel.Destroy();
	}
	
	/// <summary>
	/// Call once per race; it subscribes to world.OnWeaponHit, which OnDestroy removes again.
	/// </summary>
	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);
		if (world != null)
		{
			world.OnWeaponHit += OnWeaponHit;
		}

		if (MapIndicator != null && world != null && world.Karts != null && world.Karts.Karts != null)
		{
			// The indicator gets the whole race length, for example a 1200 m spline over 3 laps
			// gives 3600.
			MapIndicator.Populate(world.Karts.Karts, world.Spline.GetTotalSplineLength() * world.Setup.NumLaps);
		}

		if (CountdownSequencer != null)
		{
			// When the countdown ends the world is flagged as ready and the Go animation is
			// started.
			CountdownSequencer.eventOnComplete += () =>
			{
				world.RaceCountdownDone = true;
				GoSequencer.gameObject.SetActive(true);
				GoSequencer.OnClick();
			};
			CountdownSequencer.eventOnSequenceStart += () =>
			{
				//enable the steering wheel at the start of the race. this is the most reliable
				//place for it since it's guaranteed to run for all race types and it's not a pre-race setup step
				RaceHudSteeringWheel.EnableRaceSteeringWheel(kart);
			};
		}

		// Debug-only objects are on only in debug mode.
		GameObjectUtils.SetAllActive(DeviceSettings.DebugMode, debugObjs);
		// The quit button appears in debug mode or when spectating; the spectating marker appears
		// only when spectating. A missing world (a track without a spline) is neither.
		GameObjectUtils.SetActiveIfExists(quitBtn, DeviceSettings.DebugMode || (world != null && world.Setup.Type == WorldSetup.SetupType.Spectate));
		GameObjectUtils.SetActiveIfExists(spectatingGO, world != null && world.Setup.Type == WorldSetup.SetupType.Spectate);

		//allow prerace camera info to enable/disable racehud elements if needed
		if(world != null && world.Setup != null && world.Setup.Tutorial != null)
		{
			GameObjectUtils.SetActiveIfExists(Position, world.Setup.Tutorial.showUIPositionIndicator);
			GameObjectUtils.SetActiveIfExists(PositionOrdinal, world.Setup.Tutorial.showUIPositionIndicator);
			GameObjectUtils.SetActiveIfExists(MapIndicator, world.Setup.Tutorial.showUIKartsPositionsBar);
			GameObjectUtils.SetActiveIfExists(WeaponHolderBackground, world.Setup.Tutorial.showUIWeaponBox);
		}
		//else - leave them all enabled

		if (PassiveContainer != null)
			PassiveContainer.gameObject.SetActive(false);

		InitTutorial();
		
		// With button steering, each held frame calls TurnLeft or TurnRight on the kart's
		// controller if it is a local player controller.
		if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl))
		{
			if (LeftSteerButton != null)
			{
				LeftSteerButton.gameObject.SetActive(true);
				LeftSteerButton.onHeld += () =>
				{
					LocalPlayerKartController pc = kart.GetController() as LocalPlayerKartController;
					if (pc != null)
					{
						pc.TurnLeft();
					}
				};
			}

			if (RightSteerButton != null)
			{
				RightSteerButton.gameObject.SetActive(true);
				RightSteerButton.onHeld += () =>
				{
					LocalPlayerKartController pc = kart.GetController() as LocalPlayerKartController;
					if (pc != null)
					{
						pc.TurnRight();
					}
				};
			}
		}
		// Without the fire-button feature, the button container stays hidden and DoUpdate never
		// binds the button.
		if(!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WeaponFireButton) && WeaponButtonContainer != null)
		{
			WeaponButtonContainer.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the drag-steer tutorial when ShowTutorial allows it; this call counts towards the
	/// drag-steer flag limit.
	/// </summary>
	void InitTutorial()
	{
		if (ControlTutorial != null)
		{
			bool show = ShowTutorial(TutorialUtils.DRAG_STEER_FLAG, TutorialUtils.DRAG_STEER_COUNT);
			ControlTutorial.ShowControlTutorial(show);
		}
	}
	#endregion Set Up

	/// <summary>
	/// Passes a fresh zero counter, so while the profile's race tutorial is active this always
	/// returns true without counting the flag.
	/// </summary>
	bool ShowTutorial(string tutorialFlag, int tutorialFlagCount)
	{
		int dummy = 0;
		return ShowTutorial(tutorialFlag, tutorialFlagCount, ref dummy);
	}

	/// <summary>
	/// Decides whether a tutorial should be shown and records that it was. Spectate and debug races
	/// never show one. The profile's race tutorial wins on the first call for a given counter,
	/// otherwise the stored flag count is checked against the limit. For a limit of 5, counts 0 to
	/// 4 return true and count up, so the tutorial is shown five times and then no more.
	/// </summary>
	bool ShowTutorial(string tutorialFlag, int tutorialFlagCount, ref int hasShownTutorial)
	{
        //never show tutorials for a spectator, we always want full visibility to the spectated player
        if(world.Setup.Type == WorldSetup.SetupType.Spectate || world.Setup.Type == WorldSetup.SetupType.Debug)
        {
            return false;
        }

		if(hasShownTutorial == 0 && Session.HasProfile && Session.Instance.Profile.TutorialProgress.ShouldShowRaceTutorial())
		{
			hasShownTutorial++;
			return true;
		}

		//count is 0-indexed - so <5 means the first tutorial will be shown 5 times, etc
		if(TutorialUtils.GetFlagCount(tutorialFlag) < tutorialFlagCount)
		{
			TutorialUtils.IncFlagCount(tutorialFlag);
			hasShownTutorial++;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows the hit panel only for unshielded hits between two different karts where the local
	/// kart is attacker or target. While the panel is already active, later hits are ignored.
	/// </summary>
	void OnWeaponHit(WeaponEntity wpn, KartEntity krt, bool shielded)
	{
		if (shielded == false)
		{
			if (WeaponInfo != null && wpn != null && krt != null && wpn.GetOwner() != null && krt != wpn.GetOwner())
			{
				if (krt == kart || wpn.GetOwner() == kart) //local kart as either attacker or target
				{
					if (!WeaponInfo.isActiveAndEnabled)
					{
						WeaponInfo.AttackHappened(wpn.GetOwner().Owner, krt.Owner, wpn.GetOwner() == kart, wpn.weaponTemplate);
						WeaponInfo.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the countdown; its completion handler set in Init then starts the Go sequence.
	/// </summary>
	public void StartCountdownIntro()
	{
		CountdownSequencer.OnClick();
	}

	/// <summary>
	/// Per-frame refresh. It reads kart and world state, so Init must have run first.
	/// </summary>
	public override void DoUpdate()
	{
		if (LapTime != null)
		{
			LapTime.text = String.Empty + DateUtils.CreateFriendlyTimeSpanString(TimeSpan.FromSeconds(kart.GetCurrentLapTime()), String.Empty, false);
		}

		if (Position != null)
		{
			this.Position.text = kart.GetcurrentPosition().ToString();
		}
		if (PositionOrdinal != null)
		{
			this.PositionOrdinal.text = kart.GetcurrentPosition().GetOrdinalLoc();
		}

		if (Info != null)
		{
			// Status text by world state; every other state, including mid-race, clears it.
			if (world.State == KartWorldState.LoadingRace)
			{
				Info.text = "Waiting for players";
			}
			else if (world.State == KartWorldState.PreRace)
			{
				Info.text = "Waiting for prerace intro";
			}
			else if (world.State == KartWorldState.PreRaceSync)
			{
				Info.text = "Waiting for prerace finished";
			}
			else if (world.State == KartWorldState.PlayerFinished || world.State == KartWorldState.AllPlayersFinished)
			{
				Info.text = "Race Over";
			}
			else
			{
				Info.text = String.Empty;
			}
		}

		int lap = kart.GetLap();
		int total = world.Setup.NumLaps;

		if (LapCount != null)
		{
			// The counter hides once the lap reaches the lap total, which is where the final-lap
			// indicator takes over.
			if (lap >= total)
			{
				LapCount.gameObject.SetActive(false);
			}
			else
			{
				LapCount.gameObject.SetActive(true);
				LapCount.text = Lang.Tran("hud_lap", new Dictionary<string, string> {{"lap", String.Empty + lap}, {"total",String.Empty + total}}, "Lap " + lap + " of " + total);
			}
		}

		// Single-lap races get no final-lap marker. The popup opens only on the frame the
		// indicator turns on, because its earlier state is read before SetActive.
		if (FinalLapIndicator != null && total > 1)
		{
			bool wasInFinalLap = FinalLapIndicator.gameObject.activeInHierarchy;
			FinalLapIndicator.gameObject.SetActive(lap >= total);

			if (!wasInFinalLap && lap >= total && FinalLapPopup != null)
			{
				FinalLapPopup.gameObject.SetActive(true);
			}
		}

		PlayerTutorialProgress tutorialProgress = Session.HasProfile ? Session.Instance.Profile.TutorialProgress : null;
		// Sent at most once per HUD instance, guarded by the flag set inside.
		if (tutorialProgress != null && tutorialProgress.ShouldShowRaceTutorial() && tutorialProgress.GetTutorialRaceIndex() == 0 && total > 1 && !isFirstTutorialRaceAndFirstLapComplete)
		{
			isFirstTutorialRaceAndFirstLapComplete = true;
			OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.FirstLapComplete);
		}

		if (Speedo != null)
		{
			Speedo.text = StringUtils.AddCommasToFloat(kart.GetSpeedInMetresPerSec(), 1) + " m/s";
		}
		
		if(RaceFinishingPopup != null)
		{
			if(world.IsRaceFinishingWaitState())
			{
				RaceFinishingPopup.SetActive(true);
				RaceFinishingLabel.text = DateUtils.CreateShortTimeSpanString(world.GetRaceFinishingTimeLeft(), String.Empty);
			}
			else
			{
				RaceFinishingPopup.SetActive(false);
			}
		}

		// The reticule follows the target's view half a unit along its up axis and hides when the
		// target has no view.
		KartEntity target = kart.Weapons.GetCurrentTargetForUi();
		KartView targetKartView = WorldView.Current.GetKartView(target);
		if (targetKartView == null) // Hide the reticule if there's no kart view for our target
		{
			if (TargetReticule != null)
			{
				TargetReticule.SetActive(false);
			}
		}
		else
		{
			if (TargetReticule == null) // Create a target reticle if needed
			{
				UnityAsset asset = Config.Shared.Settings.UI.weaponTargetPrefab;
				if (asset != null)
				{
					GameObject prefab = AssetLoader.GetInstance().Load(asset) as GameObject;
					if (prefab != null)
					{
						GameObject go = AssetLoader.Instantiate<GameObject>(prefab);
						go.name = "TargetReticule";
						go.transform.localPosition = Vector3.zero;
						go.transform.localRotation = Quaternion.identity;
						go.transform.localScale = Vector3.one;
						TargetReticule = go;
					}
				}
			}

			if (TargetReticule != null)
			{
				TargetReticule.SetActive(true);
				TargetReticule.transform.position = targetKartView.transform.position + targetKartView.transform.up * 0.5f;
			}
		}

		// Weapon holder handling: hide it and end any weapon-tutorial pause when the weapon is
		// gone, or set up icons, the fire button and the tutorial when a new weapon appears.
		if (WeaponHolder != null && WeaponImage != null)
		{
			WeaponTemplate newWeapon = kart.Weapons.GetCurrentWeapon();
			if (newWeapon == null)
			{
				WeaponHolder.gameObject.SetActive(false);
				// A null weapon after the pause means the weapon was used. That resumes time and
				// tracks the first or second shot, read from the tutorial counter.
				if (isPausedForWeaponTutorial)
				{
					Time.timeScale = 1.0f;
					isPausedForWeaponTutorial = false;
					SetPauseState(false);

					// track when player uses their weapon. only tracking the first two weapons used here.
					if (showingWeaponTutorial)
					{
						showingWeaponTutorial = false;
						if (hasShownWeaponTutorial == 1)
						{
							OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.FirstWeaponFired);
						}
						else if (hasShownWeaponTutorial == 2)
						{
							OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.SecondWeaponFired);
						}
					}
				}
			}
			else if (newWeapon != lastWeapon && newWeapon != null && newWeapon.icon != null)
			{
				UiUtils.SetIconAsset(WeaponImage, newWeapon.icon);

				if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WeaponFireButton))
				{
					if(WeaponButton != null)
					{
						WeaponButton.SetImage(newWeapon.icon);
						// Clearing first keeps one fire handler per pickup instead of adding
						// another each time.
						WeaponButton.ClearOnClick();
						WeaponButton.onClick += () =>
						{
							LocalPlayerKartController pc = kart.GetController() as LocalPlayerKartController;
							if (pc != null)
							{
								pc.FireWeapon();
							}
						};
					}
					// With the fire button, the button sequencer is preferred; the plain holder
					// sequencer is the fallback and also shows the button.
					if (WeaponHolderButtonSequencer != null)
					{
						WeaponHolderButtonSequencer.OnTriggerSequence();
					}
					else if (WeaponHolderSequencer != null)
					{
						WeaponHolderSequencer.OnTriggerSequence();
						if (WeaponButton != null)
							WeaponButton.gameObject.SetActive(true);
					}
				}
				else if(WeaponHolderSequencer != null)
					WeaponHolderSequencer.OnTriggerSequence();

				WeaponHolder.gameObject.SetActive(true);

				// The count is saved before ShowTutorial increments it, so 0 means the first
				// pickup and 1 the second.
				int prevHasShownWeaponTutorial = hasShownWeaponTutorial;
				showingWeaponTutorial = ShowTutorial(TutorialUtils.TAP_WEAPON_FLAG, TutorialUtils.TAP_WEAPON_COUNT, ref hasShownWeaponTutorial);
				
				if (showingWeaponTutorial && Session.HasProfile)
				{
					// The heavy pause only happens for the first two pickups, when the profile and
					// track both allow it. Otherwise the tutorial is just shown without pausing.
					if(prevHasShownWeaponTutorial <= 1 && Session.Instance.Profile.TutorialProgress.ShouldPauseDuringRaceTutorial() && world.Setup.Tutorial != null && world.Setup.Tutorial.heavyTutorialPauseEnabled)
					{
						if(prevHasShownWeaponTutorial == 0)
						{
							OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.FirstWeaponPickup);
						}
						else if(prevHasShownWeaponTutorial == 1)
						{
							OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.SecondWeaponPickup);
						}
						if(WeaponTutorial != null && WeaponTutorial.HasPausedTutorial()) //show the 'play' tutorial
						{
							WeaponTutorial.ShowWeaponWhenPausedTutorial(true);
							WeaponTutorial.ShowWeaponTutorial(false);
						}
						else if (WeaponTutorial != null)
						{
							WeaponTutorial.ShowWeaponTutorial(true);
						}
						// The coroutine waits WeaponPauseWaitTime of scaled time before slowing
						// the game.
						StartCoroutine(PauseForWeaponTutorial());
					}
					else if (WeaponTutorial != null)
					{
						WeaponTutorial.ShowWeaponTutorial(true);
						WeaponTutorial.ShowWeaponWhenPausedTutorial(false);
					}
				}
				else if (WeaponTutorial != null)
				{
					WeaponTutorial.ShowWeaponTutorial(false);
					WeaponTutorial.ShowWeaponWhenPausedTutorial(false);
				}
			}
			lastWeapon = newWeapon;
		}
		// The boost pad and weapon box tutorials only advance when a profile exists.
		if (tutorialProgress != null)
		{
			UpdateBoostPadTutorial();
			UpdateWeaponBoxTutorial();
		}

		// The text is written only when the container is switched on, so it keeps that string
		// until a frame with no passive hides the container again.
		if (PassiveText != null)
		{
			string displayPassive = kart.GetHandling().GetCurrentPassiveEffectString();
			if (displayPassive != null)
			{
				if (PassiveContainer.gameObject.activeSelf == false)
				{
					PassiveText.text = displayPassive;
					PassiveContainer.gameObject.SetActive(true);
				}
			}
			else
			{
				PassiveContainer.gameObject.SetActive(false);
			}
		}

		// The wipe turns on in the last 0.2 seconds of a fall-off, and nothing in this class turns
		// it off again.
		if (FallOffScreenWipe != null &&  kart.IsFallingOff() && kart.FallOffTimeRemaining() < 0.2f && !FallOffScreenWipe.activeInHierarchy)
		{
			FallOffScreenWipe.SetActive(true);
		}

		if (ObscureScreenBuff != null)
		{
			ObscureScreenBuff.SetActive(kart.Buffs.GetObscuresScreen());
		}
		CheckHeavyTutorial();
	}

	/// <summary>
	/// Each state moves forward only, ending in DONE. It leaves DONE at once if the tutorial is
	/// missing or turned off for the track.
	/// </summary>
	void UpdateBoostPadTutorial()
	{
		switch (boostPadTutorialState)
		{
			case BoostPadTutorial.WAIT_RACING:
				{
					//no tutorial, or we've already passed dist targets for it
					if (ControlTutorial == null || !ControlTutorial.HasBoostPadTutorial() || world.Setup.Tutorial == null || !world.Setup.Tutorial.showBoostPadTutorial)
					{
						boostPadTutorialState = BoostPadTutorial.DONE;
						return;
					}
					//wait till we're racing
					if (world.State == KartWorldState.MidRace)
					{
						boostPadTutorialState = BoostPadTutorial.WAIT_FIRST;
					}
				}
				break;
			case BoostPadTutorial.WAIT_FIRST:
			case BoostPadTutorial.WAIT_SECOND:
				{
					bool bFirst = (boostPadTutorialState == BoostPadTutorial.WAIT_FIRST);
					float distance = (bFirst) ? (Config.Shared.Settings.Tutorial.boostPadTutorialFirstDistance) : (Config.Shared.Settings.Tutorial.boostPadTutorialSecondDistance);
					//have we travelled far enough to start the tutorial
					if (kart.GetTotalTravelled() > distance)
					{
						ControlTutorial.ShowBoostPadTutorial(true, bFirst);
						// Time.time runs at the scaled rate, so the input delay is multiplied by
						// 0.01. A 1 s delay becomes 0.01 game seconds, about one real second.
						Time.timeScale = 0.01f;
						SetPauseState(true);

						boostPadTutorialState = (bFirst)?(BoostPadTutorial.ACTIVE_FIRST):(BoostPadTutorial.ACTIVE_SECOND);
						boostPadTutorialSteerStart = kart.GetHandling().GetSteerInputDirection();
						boostPadTutorialTime = Time.time + Config.Shared.Settings.Tutorial.boostPadTutorialInputDelayTime * Time.timeScale;
					}
				}
				break;
			case BoostPadTutorial.ACTIVE_FIRST:
			case BoostPadTutorial.ACTIVE_SECOND:
				{
					//check for time elapsed (prevent instant triggered steering input)
					if (Time.time > boostPadTutorialTime)
					{
						bool bFirst = (boostPadTutorialState == BoostPadTutorial.ACTIVE_FIRST);
						// With steer buttons, the input is the longer hold time, made negative
						// when the left button is held longer. The first part needs a left steer
						// of at least the configured amount, the second a right steer.
						float steerInput=(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ButtonSteeringControl) && LeftSteerButton != null && RightSteerButton != null)?(Mathf.Max(LeftSteerButton.OnHeldTime, RightSteerButton.OnHeldTime)):(kart.GetSteerInputDirection());
						if (LeftSteerButton != null && RightSteerButton != null && LeftSteerButton.OnHeldTime > RightSteerButton.OnHeldTime) { steerInput *= -1.0f; }
						bool cond1 = bFirst  && (steerInput <= -Config.Shared.Settings.Tutorial.boostPadTutorialSteerAmount);
						bool cond2 = !bFirst && (steerInput >= Config.Shared.Settings.Tutorial.boostPadTutorialSteerAmount);
						if (cond1 || cond2)
						{
							ControlTutorial.ShowBoostPadTutorial(false, bFirst);
							Time.timeScale = 1.0f;
							SetPauseState(false);

							boostPadTutorialSteerStart = 0.0f;
							// After the first part the machine waits for the second distance;
							// after the second it stops.
							boostPadTutorialState = (bFirst) ? (BoostPadTutorial.WAIT_SECOND) : (BoostPadTutorial.DONE);
						}
					}
				}
				break;
		}
	}

	/// <summary>
	/// Waits a configured time after the race starts, then slows the game and shows the weapon box
	/// tutorial for a configured duration.
	/// </summary>
	void UpdateWeaponBoxTutorial()
	{
		switch (weaponBoxTutorialState)
		{
			case WeaponBoxTutorial.WAIT_RACING:
				{
					//no tutorial, or we've already passed dist targets for it
					if (ControlTutorial == null || !ControlTutorial.HasWeaponBoxTutorial() || world.Setup.Tutorial == null || !world.Setup.Tutorial.showWeaponBoxTutorial)
					{
						weaponBoxTutorialState = WeaponBoxTutorial.DONE;
						return;
					}
					//wait till we're racing
					if (world.State == KartWorldState.MidRace)
					{
						weaponBoxTutorialState = WeaponBoxTutorial.WAITING;
						weaponBoxTutorialTime = Time.time + Config.Shared.Settings.Tutorial.weaponBoxTutorialWaitTime;
					}
				}
				break;
			case WeaponBoxTutorial.WAITING:
				{
					if (Time.time > weaponBoxTutorialTime)
					{
						Time.timeScale = 0.01f;
						SetPauseState(true);
						ControlTutorial.ShowWeaponBoxTutorial(true);
						weaponBoxTutorialState = WeaponBoxTutorial.ACTIVE;
						// The duration is scaled by the 0.01 time scale so it lasts about that
						// many real seconds.
						weaponBoxTutorialTime = Time.time + Config.Shared.Settings.Tutorial.weaponBoxTutorialDuration * Time.timeScale;
					}
				}
				break;
			case WeaponBoxTutorial.ACTIVE:
				{
					if (Time.time > weaponBoxTutorialTime)
					{
						Time.timeScale = 1.0f;
						SetPauseState(false);
						ControlTutorial.ShowWeaponBoxTutorial(false);
						weaponBoxTutorialState = WeaponBoxTutorial.DONE;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Swaps the paused and unpaused groups. With the fire-button feature, every entry of
	/// HideWhenUsingWeaponButton is turned off on each call, paused or not.
	/// </summary>
	void SetPauseState(bool paused)
	{
		if (HideWhenPaused != null)
		{
			HideWhenPaused.SetActive(!paused);
		}
		if (ShowWhenPaused != null)
		{
			ShowWhenPaused.SetActive(paused);
		}
		if(HideWhenUsingWeaponButton != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WeaponFireButton))
		{
			foreach(var go in HideWhenUsingWeaponButton)
			{
				go.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Scaled seconds of zero throttle, reset by any throttle input.
	/// </summary>
	private float notAcceleratingTime = 0.0f;
	/// <summary>
	/// During a race tutorial with pausing allowed, zero throttle longer than noInputPauseTimer
	/// slows the game and shows the heavy control tutorial. The counter keeps growing while slowed,
	/// so the pause lasts until throttle input resets it and the else branch resumes.
	/// </summary>
	void CheckHeavyTutorial()
	{
		if(!isPausedForWeaponTutorial && world.State == KartWorldState.MidRace && Session.HasProfile && Session.Instance.Profile.TutorialProgress.ShouldShowRaceTutorial() && Session.Instance.Profile.TutorialProgress.ShouldPauseDuringRaceTutorial() && world.Setup.Tutorial != null && world.Setup.Tutorial.heavyTutorialPauseEnabled)
		{
			if(kart.GetThrottleInput() == 0)
			{
				 notAcceleratingTime += Time.deltaTime;
			} else {
				 notAcceleratingTime = 0.0f;
			}

			if(notAcceleratingTime > Config.Shared.Settings.Tutorial.noInputPauseTimer)
			{
				if(ControlTutorial != null && !ControlTutorial.IsHeavyControlActive())
				{
					Time.timeScale = 0.01f;
					ControlTutorial.ShowHeavyControlTutorial(true);
					if(ControlTutorial != null && ControlTutorial.IsControlTutorialActive())
					{
						ControlTutorial.ShowControlTutorial(false);
					}
					SetPauseState(true);
				}
			} 
			else if(ControlTutorial != null && ControlTutorial.IsHeavyControlActive())
			{
				Time.timeScale = 1.0f;
				ControlTutorial.ShowHeavyControlTutorial(false);
				SetPauseState(false);
			}
		}
	}

	/// <summary>
	/// Triggered on a weapon pickup. The slowdown ends in DoUpdate once the weapon is used.
	/// </summary>
	IEnumerator PauseForWeaponTutorial()
	{
		yield return new WaitForSeconds(WeaponPauseWaitTime);
		Time.timeScale = 0.01f;
		isPausedForWeaponTutorial = true;
		SetPauseState(true);
	}

	/// <summary>
	/// Removes the handler added in Init so the world no longer calls into a destroyed HUD.
	/// </summary>
	void OnDestroy()
	{
		if (world != null)
		{
			world.OnWeaponHit -= OnWeaponHit;
		}
	}
}
