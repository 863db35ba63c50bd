/*
 * Drives the race tab of the main menu. On enable it shows any tutorial message, and while the
 * tutorial race index is 3 or below it points at the map button, either at the end of the frame or
 * whenever the last dialog closes. Awake caches the profile and its kart loadout, fills the
 * session goal display (refreshed on each goal change) and sets up the map node and multiplayer
 * lock widgets. The Next/Prev handlers move a selection and then redraw its name and, for karts
 * and characters, a preview rendered off screen into a 512 by 512 texture. The race button can
 * first show a kart upgrade dialog, then goes to the tutorial loadout, the offline loadout or the
 * multiplayer arena join state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.rpc;
using com.torvinex.orca.config;
using UnityEngine.UI;

public class RaceTab : TabBase {

	/// <summary>
	/// Cached in Awake; the track and character handlers and their Populate methods read their
	/// selections from it.
	/// </summary>
	private UserProfile profile;
	/// <summary>
	/// Kart list taken from the profile in Awake; NextKart, PrevKart and PopulateKart all work on
	/// this one object.
	/// </summary>
	private KartLoadoutData loadout;

	[SerializeField]
	private GameObject multiplayerLockedArea;

	[SerializeField]
	private GameObject multiplayerNotLockedArea;

	[SerializeField]
	private OrcaTextSymbol mapProgress;

	[SerializeField]
	private OrcaTextSymbol mapProgressName;

	[SerializeField]
	private GameObject mapProgressButton;

	[SerializeField]
	private OrcaTextSymbol multiplayerLockedText;

	[SerializeField]
	private Text kartName;

	[SerializeField]
	private Text trackName;

	[SerializeField]
	private Text charName;

	[SerializeField]
	private RawImage kartPreview;

	[SerializeField]
	private RawImage charPreview;

	[SerializeField]
	private OrcaButton sessionGoalButton;

	[SerializeField]
	private SpawnPrefabInto sessionGoalDisplay;

	[SerializeField]
	private GameObject tutorialArea;

	[SerializeField]
	private OrcaTextSymbol tutorialText;

	/// <summary>
	/// Set only after the session goal prefab has spawned, so later Changed events do not spawn a
	/// second copy.
	/// </summary>
	private bool spawnedSessionGoal = false;

	/// <summary>
	/// Most recent kart preview render, kept so that the next render can destroy it before
	/// replacing it.
	/// </summary>
	private Texture2D kartPreviewTex;

	/// <summary>
	/// Same role as kartPreviewTex, for the character preview.
	/// </summary>
	private Texture2D charPreviewTex;

	private void OnEnable()
	{
		// Stays empty when there is no profile, which hides the tutorial area.
		string tutorialMessage = string.Empty;
		if (Session.HasProfile)
		{
			tutorialMessage = Session.Instance.Profile.TutorialProgress.GetRaceScreenMessage();
		}

		// Display a tutorial message
		if (string.IsNullOrEmpty(tutorialMessage))
		{
			if (tutorialArea != null)
			{
				tutorialArea.SetActive(false);
			}
		}
		else
		{
			if (tutorialArea != null)
			{
				tutorialArea.SetActive(true);

				if (tutorialText != null)
				{
					tutorialText.text = tutorialMessage;
				}
			}
		}

		// Removed again in OnDisable, so the handler runs only while the tab is enabled.
		RootUI.Instance.Dialogs.LastDialogClosed += this.HandleLastDlgClosed;

		// Point at the map button
		StartCoroutine(this.PointAtMapButton());
	}

	/// <summary>
	/// Runs at the end of the frame, then points only if this component still exists (Unity's bool
	/// test is false for a destroyed object), no dialog is open, no scene travel or transition is
	/// running and the tutorial race index is 3 or below.
	/// </summary>
	private System.Collections.IEnumerator PointAtMapButton()
	{
		yield return new WaitForEndOfFrame();

		// Don't show the point at the map button area if we are not on the Race tab
		if (this &&
			(mapProgressButton != null) &&
			!RootUI.Instance.OrcaDialogs.HasDialog &&
			Session.Exists &&
			!Session.Instance.Scenes.TravellingOrTransitioning &&
			Session.HasProfile &&
			Session.Instance.Profile.TutorialProgress.GetTutorialRaceIndex() <= 3)
		{
			TutorialUtils.PointAtSomething(mapProgressButton);
		}
	}

	private void Awake()
	{
		profile = Session.Instance.Profile;
		loadout = profile.KartLevels.GetAvailableKarts();

		// Subscribes only when there is a profile and a display to fill; OnDestroy unsubscribes
		// under the same HasProfile test.
		if (Session.HasProfile && sessionGoalDisplay != null)
		{
			this.PopulateSessionGoal();

			Session.Instance.Profile.SessionGoals.Changed += this.PopulateSessionGoal;
		}

		// Set up the multiplayer lock stuff
		PopulateMapAndMultiplayerStuff();
	}

	private void OnDisable()
	{
		RootUI.Instance.Dialogs.LastDialogClosed -= this.HandleLastDlgClosed;
	}

	/// <summary>
	/// Uses the same tests as PointAtMapButton, minus the destroyed-object and open-dialog checks,
	/// and points at once without waiting for the end of the frame.
	/// </summary>
	private void HandleLastDlgClosed()
	{
		// Point at the map if we don't have any dialogs up
		if ((mapProgressButton != null)
			&& Session.Exists
			&& !Session.Instance.Scenes.TravellingOrTransitioning
			&& Session.HasProfile
			&& Session.Instance.Profile.TutorialProgress.GetTutorialRaceIndex() <= 3)
		{
			TutorialUtils.PointAtSomething(mapProgressButton);
		}
	}

	private void PopulateMapAndMultiplayerStuff()
	{
		// Defaults used when there is no profile (node 1) or no meta settings (unlock node 100).
		int currentMapNode = 1;
		if (Session.HasProfile)
		{
			currentMapNode = Session.Instance.Profile.MapProgress.GetCurrentNodeId();
		}

		int multiplayerLockedAtMapNode = 100;
		if (Config.Shared.Settings.Meta != null)
		{
			multiplayerLockedAtMapNode = Config.Shared.Settings.Meta.multiplayerUnlockMapNode;
		}

		// Multiplayer stays locked while the current node is at or below the unlock node. With an
		// unlock node of 5, node 5 still shows the locked area and node 6 shows the unlocked one.
		// The two tests are complements, so exactly one area is active when both exist.
		if (multiplayerLockedArea != null)
		{
			multiplayerLockedArea.SetActive(currentMapNode <= multiplayerLockedAtMapNode);
		}

		if (multiplayerNotLockedArea != null)
		{
			multiplayerNotLockedArea.SetActive(currentMapNode > multiplayerLockedAtMapNode);
		}

		// Set up the multiplayer locked text
		if (multiplayerLockedText != null)
		{
			// The unlock node is passed as a string under the key "node", matching the [node]
			// placeholder in the fallback text.
			multiplayerLockedText.text = Lang.Tran("mult-map-locked", new Dictionary<string, string> { { "node", string.Empty + multiplayerLockedAtMapNode } }, "Multiplayer is available after [node] races");
		}

		// Set up current map progress
		if (mapProgress != null)
		{
			mapProgress.text = string.Empty + currentMapNode;
		}

		if (mapProgressName != null)
		{
			// Cleared first, so a missing profile or node template leaves the label blank instead
			// of stale.
			mapProgressName.text = string.Empty;

			if (Session.HasProfile)
			{
				MapNodeTemplate currentMapNodeTemplate = Session.Instance.Profile.MapProgress.GetCurrentNode();
				if (currentMapNodeTemplate != null)
				{
					mapProgressName.text = Lang.Tran(currentMapNodeTemplate.name).ToUpper();
				}
			}
		}
	}

	private void OnDestroy()
	{
		if (Session.HasProfile)
		{
			Session.Instance.Profile.SessionGoals.Changed -= this.PopulateSessionGoal;
		}
	}

	/// <summary>
	/// When goals are disabled, only the button is made non-interactable. Otherwise the display
	/// prefab is spawned at most once. Only a non-null spawn sets the flag, so a failed spawn is
	/// tried again on the next Changed event.
	/// </summary>
	private void PopulateSessionGoal()
	{
		if (Session.Instance.Profile.SessionGoals.AreSessionGoalsDisabled())
		{
			if (sessionGoalButton != null)
			{
				this.sessionGoalButton.interactable = false;
			}
		}
		else
		{
			if (!this.spawnedSessionGoal)
			{
				if (sessionGoalButton != null)
				{
					this.sessionGoalButton.interactable = true;
				}

				GameObject spawned = sessionGoalDisplay.Spawn();

				if (spawned != null)
				{
					SessionGoalSymbol symbol = spawned.GetComponentInChildren<SessionGoalSymbol>();

					if (symbol != null)
					{
						// Filled once when spawned; while the flag is set, later Changed events do
						// not fill it again here.
						symbol.Populate(Session.Instance.Profile.SessionGoals);
					}

					spawnedSessionGoal = true;
				}
			}
		}
	}

	/// <summary>
	/// Renders the selected kart off screen into a new preview texture. The prefab is instantiated
	/// far from the origin, and a temporary camera parented to it renders once into a 512 by 512
	/// temporary render texture. The pixels are then copied into a Texture2D. Nothing happens when
	/// no kart is selected. Without a preview image, only the name is set.
	/// </summary>
	public void PopulateKart()
	{
		var kart = loadout.GetSelectedKart();
		if (kart != null)
		{
			kartName.text = Lang.Tran(kart.name);

			if(kartPreview != null)
			{
				UnityEngine.Object prefab = null;
				Logger.LogCh("config", kartName.text + "prefab id = " + kart.prefab_id + " and prefab = " + kart.prefab);
				if (kart.prefab != null)
				{
					Logger.LogCh("config", "About to load " + kart.prefab.id);
					prefab = AssetLoader.GetInstance().Load(kart.prefab);
					if (prefab != null)
					{
						Logger.Log("Prefab Loaded! " + prefab);
					}
					else
					{
						Logger.Log("Prefab did not load " + kart.prefab.id);
					}
				}
				// Skipped when there is no prefab or it failed to load, which leaves the previous
				// preview texture in place.
				if (prefab != null)
				{
					var model = Instantiate(prefab) as GameObject;
					model.transform.position = new Vector3(-1000, -1000, -1000);

					//disable selection circle and other stuff
					KartView kView = model.GetComponent<KartView>();
					if(kView != null)
					{
						kView.enabled = false;
					}

					var camGo = new GameObject();
					var cam = camGo.AddComponent<Camera>();
					// Because the camera is a child of the model, Destroy(model) at the end also
					// removes the camera.
					cam.transform.parent = model.transform;
					cam.transform.localPosition = new Vector3(2, 1, 2);
					// Points along (-2, -1, -2), from the camera's local offset (2, 1, 2) back
					// toward the model's pivot, keeping world up upright.
					cam.transform.localRotation = Quaternion.LookRotation(Vector3.zero - cam.transform.localPosition, Vector3.up);

					var tmpTex = RenderTexture.GetTemporary(512, 512);
					cam.targetTexture = tmpTex;
					cam.clearFlags = CameraClearFlags.SolidColor;
					cam.backgroundColor = Color.black;
					cam.Render();
					// ReadPixels copies from whichever render texture is active, so the temporary
					// one is made active here and the previous one is restored afterwards.
					var oldTex = RenderTexture.active;
					RenderTexture.active = tmpTex;

					var texSaveToPng = new Texture2D(512, 512);
					texSaveToPng.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
					// Apply uploads the pixels read into the texture so the RawImage can show
					// them.
					texSaveToPng.Apply();

					// Destroys the texture from an earlier call, so repeated selections do not
					// pile up textures.
					if (kartPreviewTex != null)
					{
						Destroy(kartPreviewTex);
					}
					kartPreviewTex = texSaveToPng;
					kartPreview.texture = texSaveToPng;
					RenderTexture.active = oldTex;
					cam.targetTexture = null;
					// The temporary texture goes back to Unity's pool only after the camera stops
					// targeting it and it is no longer the active one.
					RenderTexture.ReleaseTemporary(tmpTex);
					Destroy(model);

				}
			}
		}
	}

	public void PopulateTrack()
	{
		var track = profile.Tracks.GetSelectedTrack();
		if (track != null)
		{
			trackName.text = Lang.Tran(track.name);
		}
	}

	/// <summary>
	/// Uses the same off-screen render as PopulateKart, with the model placed at (1000, 1000, 1000)
	/// and no component disabled. The name and the preview are each skipped when their widget is
	/// missing.
	/// </summary>
	public void PopulateChar()
	{
		var character = profile.Characters.GetSelectedCharacter();
		if (character != null && charName != null)
		{
			charName.text = Lang.Tran(character.name);
		}

		if (character != null && charPreview != null)
		{
			var prefab = AssetLoader.GetInstance().Load(character.prefab);
			if (prefab != null)
			{
				var model = Instantiate(prefab) as GameObject;
				model.transform.position = new Vector3(1000, 1000, 1000);

				var camGo = new GameObject();
				var cam = camGo.AddComponent<Camera>();
				cam.transform.parent = model.transform;
				cam.transform.localPosition = new Vector3(2, 1, 2);
				cam.transform.localRotation = Quaternion.LookRotation(Vector3.zero - cam.transform.localPosition, Vector3.up);

				var tmpTex = RenderTexture.GetTemporary(512, 512);
				cam.targetTexture = tmpTex;
				cam.clearFlags = CameraClearFlags.SolidColor;
				cam.backgroundColor = Color.black;
				cam.Render();
				var oldTex = RenderTexture.active;
				RenderTexture.active = tmpTex;

				var texSaveToPng = new Texture2D(512, 512);
				texSaveToPng.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
				texSaveToPng.Apply();

				if (charPreviewTex != null)
				{
					Destroy(charPreviewTex);
				}
				charPreviewTex = texSaveToPng;
				charPreview.texture = texSaveToPng;
				RenderTexture.active = oldTex;
				cam.targetTexture = null;
				RenderTexture.ReleaseTemporary(tmpTex);
				Destroy(model);
			}
		}
	}

	/// <summary>
	/// Each Next/Prev handler changes the selection first and then redraws, so the shown name and
	/// preview match the new selection.
	/// </summary>
	public void NextKart()
	{
		loadout.SelectNext();
		PopulateKart();
	}

	public void PrevKart()
	{
		loadout.SelectPrev();
		PopulateKart();
	}

	public void NextTrack()
	{
		profile.Tracks.SelectNext();
		PopulateTrack();
	}

	public void PrevTrack()
	{
		profile.Tracks.SelectPrevious();
		PopulateTrack();
	}

	public void NextChar()
	{
		profile.Characters.SelectNext();
		PopulateChar();
	}

	public void PrevChar()
	{
		profile.Characters.SelectPrevious();
		PopulateChar();
	}

	public void PracticeClick()
	{
		Session.Instance.Scenes.GoToDebugRace();
	}

	/// <summary>
	/// If no upgrade dialog is shown, the race starts at once. Otherwise it starts when that dialog
	/// closes, unless the dialog reports it closed because of a skip.
	/// </summary>
	public void RaceClick()
	{
		OrcaAnalytics.TrackRaceEvent(OrcaAnalyticEvents.Race.HitButton);

		// These dialogs don't show kart upgrade messages because they couldn't afford, so if they have one, just immediately race
		KartUpgradePreRace upgradePreRace = KartUpgradePreRace.ShowIfAppropriate();
		if (upgradePreRace == null)
		{
			this.RaceNow();
		}
		else
		{
			upgradePreRace.Closed += dialog =>
			{
				KartUpgradePreRace upgradePreRaceDlg = dialog as KartUpgradePreRace;
				if (upgradePreRaceDlg != null &&
					!upgradePreRaceDlg.CloseBecauseSkip)
				{
					this.RaceNow();
				}
			};
		}
	}

	public void MapMetaClick()
	{
		// Analytics are sent only for a profile whose tutorial race index is 0; the map dialog
		// opens in every case.
		PlayerTutorialProgress progress = (Session.HasProfile) ? Session.Instance.Profile.TutorialProgress : null;
		if (progress != null)
		{
			// Track analytics
			if (progress.GetTutorialRaceIndex() == 0)
			{
				OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.OpenMap);
			}
		}

		// Allow them to view the map anyway
		MapMetaDialog.Show();
	}

	public void DailyChallengeEasyClick()
	{
		ShowDailyChallenge(com.torvinex.orca.model.DailyChallengeDifficulty.Easy);
	}

	public void DailyChallengeMediumClick()
	{
		ShowDailyChallenge(com.torvinex.orca.model.DailyChallengeDifficulty.Medium);
	}

	public void DailyChallengeHardClick()
	{
		ShowDailyChallenge(com.torvinex.orca.model.DailyChallengeDifficulty.Hard);
	}

	/// <summary>
	/// Opens the loadout of the challenge running now at that difficulty; nothing opens when no
	/// challenge runs.
	/// </summary>
	private void ShowDailyChallenge(com.torvinex.orca.model.DailyChallengeDifficulty difficulty)
	{
		DailyChallengeTemplate challenge = DailyChallenge.GetTodaysChallenge(Config.Shared.DailyChallenges, ServerTime.Now);
		if (challenge != null)
		{
			LoadOutMenuDailyChallenge.Show(challenge, difficulty);
		}
	}

	public void ArenaInformationClick()
	{
		AllArenasInformationDialog.Show(this.profile);
	}

    /// <summary>
    /// Picks where the race goes. It shows the tutorial loadout while the profile says to show the
    /// race tutorial, and the offline loadout when offline play is set. Otherwise the multiplayer
    /// state is moved to joining an arena.
    /// </summary>
    private void RaceNow()
    {
		if (Session.HasProfile && Session.Instance.Profile.TutorialProgress.ShouldShowRaceTutorial())
		{
			LoadOutMenuTutorial.Show();
		}
		else
		{
			if (DeviceSettings.OfflinePlay)
			{
				LoadOutMenuOffline.Show();
			}
			else
			{
				Session.Instance.Multiplayer.SetState<MultiplayerJoinArenaState>();
			}
		}
    }

	public void GoOffline()
	{
		GenericDialog.Show(string.Empty, "No supported.");
	}

	public void SessionGoalClicked()
	{
		if (Session.HasProfile)
		{
			// RaceNow is handed to the claim dialog as its callback.
			SessionGoalSymbol.ShowClaimDialog(Session.Instance.Profile.SessionGoals, this.RaceNow);
		}
	}
}
