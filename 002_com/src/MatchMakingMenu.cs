/*
 * Drives the matchmaking panel: it reads the join-arena state once in Start, rewrites the
 * estimated wait every frame, and forwards Home and Skip presses to that state as cancel and
 * skip-and-create-room.
 */
using com.torvinex.orca.config;
using UnityEngine;
using System;
using System.Collections.Generic;

public class MatchMakingMenu : MonoBehaviour
{
  UserProfile profile;

  [SerializeField] OrcaButton HomeButton = null;
  [SerializeField] OrcaTextMeshProSymbol EstimatedTime = null;
  [SerializeField] ToggleDebugShowHiddenBtn contentDebugBtn = null;
  [SerializeField] OrcaButton SkipButton = null;

  void OnEnable()
  {
    if(HomeButton != null)
    {
      if (Session.HasProfile && Session.Instance.Profile.TutorialProgress.IsOnFirstArena())
      {
        HomeButton.gameObject.SetActive(false);
      }

      // Reset here because HomeClicked turns it off; the button may still be hidden during the
      // first arena.
      HomeButton.interactable = true;
    }

    if (SkipButton != null)
    {
      SkipButton.gameObject.SetActive(DeviceSettings.ShowHiddenContent);
    }

    if (contentDebugBtn != null)
    {
      // Keeps the Skip button in step with the hidden-content setting whenever the debug toggle
      // changes.
      contentDebugBtn.Changed += delegate
      {
        SkipButton.gameObject.SetActive(DeviceSettings.ShowHiddenContent);
      };
    }
  }

  public void SkipClicked()
  {
    SkipButton.interactable = false;
    joinState.SkipWaitingAndCreateRoom();
  }

  public void HomeClicked()
  {
    HomeButton.interactable = false;
    joinState.Cancel();
  }

	MultiplayerJoinArenaState joinState;

	// Use this for initialization
	void Start()
	{
    joinState = Session.Instance.Multiplayer.State as MultiplayerJoinArenaState;
	}
	
	// Update is called once per frame
	void Update()
	{
		var timeSpan = joinState.EstimatedTimeRemaining();
		// A negative estimate is shown as the 'soon' text instead of a time.
		if (timeSpan.Ticks < 0L)
		{
			EstimatedTime.text = Lang.Tran("matchmaking.soon", "SOON");
		}
		else
		{
			EstimatedTime.text = Lang.Tran("matchmaking.estimated",
				new Dictionary<string, string> {
				{"time", DateUtils.CreateShortTimeSpanString(timeSpan, String.Empty) }
			}, "ESTIMATED TIME [time]");
		}
	}
}
