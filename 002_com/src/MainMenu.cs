using System;
using com.torvinex.orca.config;
using com.torvinex.unityui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main-menu HUD screen: swaps a centre panel to match the multiplayer state and queues the
/// post-race dialogs, at most one per Populate.
/// </summary>
public class MainMenu : MonoBehaviour
{
	private const string prefabPath = "UI/MainMenu";
	public GameObject TabMenu;
	public GameObject PanelHolder;
	[SerializeField]
	GameObject LoadOutMenuPrefab;
	[SerializeField]
	GameObject MatchMakingMenuPrefab;
	[SerializeField]
	GameObject InRaceMenuPrefab;
	[SerializeField] GameObject KartUpgradeMenuPrefab;
	GameObject activePanel;
	GameObject activePanelPrefab;
	public TabScroller TabScroller;
	Session session;
	bool invalidated;
	public static MainMenu Instance = null;

	/// <summary>
	/// Loads the prefab, adds it to the HUD and sets Instance; returns null and leaves Instance
	/// unchanged when the prefab is missing.
	/// </summary>
	public static MainMenu Show()
	{
		var prefab = AssetLoader.LoadResource<MainMenu>(prefabPath);
		if (prefab != null)
		{
			// put prefab in the HUD
			var instance = RootUI.Instance.AddPrefabToHud(prefab);
			instance.Populate(Session.Instance);
			Sound.SwitchMusic("MainMenu");
			Instance = instance;
			return instance;
		}

		return null;
	}

	/// <summary>
	/// Each dialog check returns once something is shown, so only the first applicable dialog in
	/// this order opens per visit.
	/// </summary>
	void Populate(Session session)
	{
		activePanel = null;
		this.session = session;
		this.session.Multiplayer.StateChanged += OnStateChanged;
		if (Session.HasProfile)
		{
			this.session.Profile.KartLevels.OnUpgradeComplete += OnKartUpgradeComplete;
		}
		Refresh();

	    // Runs before the dialog chain so a newly started session goal can be seen by the tryptic
	    // check below.
	    Session.Instance.Profile.SessionGoals.StartNewSessionGoalIfPossible();

		// show any queued rewards
		var rewardDialog = GenericRewardDialog.ShowIFQueued();
		if (rewardDialog != null)
		{
			return;
		}

		// show this before honor, as it controls whether arenas are unlocked or not
		var levelUpDialog = PlayerLevelUpDialog.ShowIfReadyToLevelUp();
	    if (levelUpDialog != null)
	    {
	       return;
	    }

		// show any queued Honor
		var honorDialog = HonorRewardDialog.ShowIfQueued();
	    if (honorDialog != null)
	    {
	       return;
	    }

        // show tryptic for session goals if at end of match teaching sequence
		var tryptic = MainMenuTryptics.ShowSessionGoalsIfAppropriate(session.Profile.Arena.GetCurrentArena().id);
	    if (tryptic != null)
	    {
			// The upgrade reminders are deferred until the tryptic closes, so the two never stack.
			tryptic.Closed += (obj) => CheckPurchaseUpgradeReminders();
		    return;
	    }
		
		// check for Upgrade dialogs, and for boxes only if there's no reminder
	    if (!CheckPurchaseUpgradeReminders())
	    {
	       // show this after honor, since this one can appear every session
		    var gachaDialog = OpenGachaDialog.ShowIfHasAnyBoxes();
		    if (gachaDialog != null)
		    {
			    return;
		    }
	    }

		// show wheel dialog to unlock a map card if we won it and did not watch the video
		if (MapMetaDialog.ShowIfQueued())
		{
			return;
		}

		// show this last as they may want to go into a tutorial race
	    var postTutorial = PostTutorialDialog.ShowIfAppropriate();
	    if (postTutorial != null)
	    {
	      return;
	    }

	    // This does not return, so the arena progress dialog below can still open on top of the
	    // tutorial loadout menu.
	    if (TutorialUtils.ShouldGoStraightToLoadoutMenu())
	    {
	      // switch to the loadout menu
	      LoadOutMenuTutorial.Show();
	    }

		if (ArenaLevelProgressDialog.ShowIfQueued())
		{
			return;
		}
	}

	/// <summary>
	/// Returns true when any reminder or upgrade-complete dialog was shown; purchase is checked
	/// before upgrade, and upgrade before completion.
	/// </summary>
	bool CheckPurchaseUpgradeReminders()
	{
		// show this after honor, since this one can appear every session
		var purchaseReminderDialog = KartPurchaseReminderDialog.ShowIfAppropriate(this);
		if (purchaseReminderDialog != null)
		{
			return true;
		}

		// show the upgrade reminder if appropriate
    var upgradeReminderDialog = KartUpgradeReminderDialog.ShowIfAppropriate(this);
	  if (upgradeReminderDialog != null)
		{
			return true;
		}
		
		// show the upgrade completed dialog after upgrade reminder, which can't be dismissed by buying
		return KartUpgradedDialog.ShowIfReadyToUpgrade();
	}

	// Use this for initialization
	void Start()
	{
    // Replaces an invalid profile name with a generated one before the player sees the menu.
    if (session && !UserProfile.IsValidateName(session.Profile.Name))
    {
	      UserProfile.DoChangeName(session, NameGen.MakeName(), true);
			}
	    RootUI.Instance.Dialogs.FirstDialogOpened += OnFirstDialogOpened;
	    RootUI.Instance.Dialogs.LastDialogClosed += OnLastDialogClosed;

		// Disable scroll rect for tutorial
 		if (Session.HasProfile && Session.Instance.Profile.TutorialProgress.DisallowMainMenuScrolling() && TabScroller != null && TabScroller.scrollRect != null)
		{
			TabScroller.scrollRect.enabled = false;
		}
	}

	/// <summary>
	/// Unhooks every handler added in Populate and Start so the long-lived session and RootUI do
	/// not keep this destroyed menu alive.
	/// </summary>
	void OnDestroy()
	{
		if (session != null)
		{
		  session.Multiplayer.StateChanged -= OnStateChanged;
			if (Session.HasProfile)
			{
				session.Profile.KartLevels.OnUpgradeComplete -= OnKartUpgradeComplete;
			}
		}

		if (RootUI.Exists)
		{
	    RootUI.Instance.Dialogs.FirstDialogOpened -= OnFirstDialogOpened;
	    RootUI.Instance.Dialogs.LastDialogClosed -= OnLastDialogClosed;
		}

		// Clears the static only if it still points here, so a newer menu's Instance survives.
		if (this == Instance)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Tabs must not scroll while any dialog is open.
	/// </summary>
	void OnFirstDialogOpened()
	{
		if (TabScroller && TabScroller.scrollRect)
		{
			TabScroller.scrollRect.enabled = false;
		}
	}

	void OnLastDialogClosed()
	{
		if (TabScroller && TabScroller.scrollRect)
		{
			// Disable scroll rect for tutorial
			if (Session.HasProfile && Session.Instance.Profile.TutorialProgress.DisallowMainMenuScrolling())
			{
				TabScroller.scrollRect.enabled = false;
			}
			else
			{
				TabScroller.scrollRect.enabled = true;
			}
		}
	}

	/// <summary>
	/// State changes only set a flag; the panel is rebuilt here on the next frame, so several
	/// changes in one frame cause a single Refresh.
	/// </summary>
	void Update()
	{
		if (invalidated)
			Refresh();

	    // Back/Escape offers the quit dialog, but only when no other dialog is open.
	    if (Input.GetKeyUp(KeyCode.Escape) && !RootUI.Instance.OrcaDialogs.HasDialog)
	    {

	        var dialogTemplate = Config.Shared.Settings.UI.appQuitDialog;
	        if (dialogTemplate != null)
	        {
	            var dialog = GenericCharacterDialog.Show(dialogTemplate);
                if (dialog != null)
	                dialog.ClickedSecondary += Application.Quit;
            }
	    }

		// Polled every frame so a timed upgrade completes as soon as server time allows it.
		UpdateWaitingForUpgrade();
	}

	void OnStateChanged(MultiplayerState newState, MultiplayerState oldState)
	{
		Invalidate();
	}

	void Invalidate()
	{
		invalidated = true;
	}

	/// <summary>
	/// Picks the centre panel for the current state. The in-race state leaves the current panel
	/// untouched.
	/// </summary>
	public void Refresh()
	{
		invalidated = false;

		HideTransition();

		// setup the center panel object
		var state = session.Multiplayer.State;
		if (state is MultiplayerJoinArenaState)
		{
			SetPanel(MatchMakingMenuPrefab);
		}
		else if (state is MultiplayerLoadoutState)
		{
			SetPanel(LoadOutMenuPrefab);
		}
		else if (state is MultiplayerInRaceState)
		{
		}
		else
		{
			SetPanel(null);
		}
	}

	/// <summary>
	/// A null prefab removes the panel and shows the tab menu. Calling again with the same prefab
	/// keeps the existing instance.
	/// </summary>
	void SetPanel(GameObject panelPrefab)
	{
		// only change the panel if we need to
		if (activePanel == null || activePanelPrefab != panelPrefab)
		{
		    if (activePanel != null)
		    {
		        Destroy(activePanel);
		    }

		    activePanelPrefab = panelPrefab;
		    if (panelPrefab)
		    {
		        activePanel = PopulatePrefab(PanelHolder, panelPrefab);
		        activePanel.SetActive(true);
		    }
		    
		    // enable the main menu tabs if no panel is being shown
		    GameObjectUtils.SetActiveIfExists(TabMenu, panelPrefab == null);
		}
	}

	/// <summary>
	/// Zero anchored position and size delta make the panel fill the holder, assuming stretch
	/// anchors.
	/// </summary>
	GameObject PopulatePrefab(GameObject holder, GameObject prefab)
	{
		var newObj = UnityEngine.Object.Instantiate<GameObject>(prefab);

		var rt = newObj.transform as RectTransform;
		if (rt != null)
		{
			rt.SetParentLocal(holder.transform);
			rt.anchoredPosition = Vector2.zero;
			rt.sizeDelta = Vector2.zero;
		}

		return newObj;
	}

  SAUITransitionLock transition;

  /// <summary>
  /// Holds at most one transition lock; later calls only change the text.
  /// </summary>
  void ShowTransition(string text = null)
  {
    if (this.transition == null)
    {
      this.transition = RootUI.Instance.Transitions.Show();
    }

    if (!string.IsNullOrEmpty(text))
    {
      RootUI.Instance.Transitions.SetText(text);
    }
  }

  /// <summary>
  /// Clears the text before releasing so the next transition does not show stale text.
  /// </summary>
  void HideTransition()
  {
    if (this.transition != null)
    {
      RootUI.Instance.Transitions.SetText(null);
      this.transition.Release();
      this.transition = null;
    }
  }

  void OnKartUpgradeComplete(KartTemplate kart, int kartLevel, int playerLevel, float playerXpProportional)
  {
    KartUpgradedDialog.Show(kart, kartLevel, playerLevel, playerXpProportional);
  }

  void UpdateWaitingForUpgrade()
  {
    if(session != null && session.Profile != null && 
			 session.Profile.KartLevels.IsUpgradingKart() && 
			 session.Profile.KartLevels.CanCompleteUpgrade(com.torvinex.orca.ServerTime.NowMs))
    {
      // Closes all dialogs before completing, so the upgrade-complete dialog is the one left on
      // screen.
      RootUI.Instance.CloseAllDialogs();

      // complete it if we can
      session.Profile.KartLevels.CompleteBuyOrLevelUpKart(com.torvinex.orca.ServerTime.NowMs);
    }
  }

  public void ShowKartUpgradeMenu(KartTemplate kart, bool tutorialArrow)
  {
    var obj = RootUI.Instance.AddDialogPrefab(KartUpgradeMenuPrefab);
    var upgradeMenu = obj.GetComponentInChildren<KartUpgradeMenu>();
    if (upgradeMenu != null)
    {
      upgradeMenu.Populate(kart, tutorialArrow);
    }
    else
    {
      Logger.ErrorCh(LogChannels.UI, "No KartUpgradeMenu on the KartUpgradeMenuHolder in MainMenu");
    }
  }

	public void ReturnToMainMenu()
	{
		Refresh();
	}

	/// <summary>
	/// Leaves any room first so the garage is not shown while still matched. Purchase takes
	/// precedence over upgrade when both are set.
	/// </summary>
	public void GoToGarageScreen(bool forPurchase = false, bool forUpgrade = false, bool forceShow=false)
	{
		if (session.Multiplayer.Room != null)
		{
			session.Multiplayer.ExitRoom();
		}
		SetPanel(null);

		if (TabScroller != null)
		{
			var kartsTab = TabScroller.Show<KartsTab>() as KartsTab;
            if (kartsTab != null)
			{
				if (forPurchase)
					kartsTab.ShowArrowForPurchase(forceShow);
				else if (forUpgrade)
					kartsTab.ShowArrowForUpgrade(forceShow);
			}
		}
	}

  public void GoToRaceTab()
  {
		SetPanel(null);

		if (TabScroller != null)
		{
			TabScroller.Show<RaceTab>();
		}
  }
}
