/*
 * Keeps the multiplayer tab showing the right sub-panel for the party feature flag, the
 * multiplayer protocol and the current multiplayer state, refreshing on every StateChanged event.
 * While a party is being created or joined it holds a transition lock that blocks input; any other
 * refresh, or destroying the tab, releases it.
 */
using UnityEngine;
using com.torvinex.unityui;

public class MultiplayerTab : TabBase
{
  public GameObject offline;
  public GameObject room;
  public GameObject lobby;
  public GameObject disabled;

  SAUITransitionLock transitionLock;

  Multiplayer multiplayer;

  void Awake()
  {
    Logger.DebugCh("UI", "Init Multiplayer Tab");
    multiplayer = Session.Instance.Multiplayer;
    multiplayer.StateChanged += OnStateChanged;

    Refresh();
  }

  void OnDestroy()
  {
    if(multiplayer != null)
    {
      multiplayer.StateChanged -= OnStateChanged;
    }

		// Releases a lock still held so input is not left blocked after the tab goes away.
		EndTransition();
  }

  void OnStateChanged(MultiplayerState newState, MultiplayerState oldState)
  {
    Refresh();
  }

  void Refresh()
  {
    Logger.DebugCh("UI", "Refreshing multiplayer tab, multiplayer state:", multiplayer.State);

		bool showTransition = false;

		// new multiplayer flag
		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PartyMode))
		{
			if (disabled != null)
			{
				disabled.SetActive(true);
			}
		}
		else
		{
			if (disabled != null)
			{
				disabled.SetActive(false);
			}

			// The protocol is checked before the state, so a local protocol shows the offline
			// panel whatever the state.
			if (multiplayer.Protocol is LocalMultiplayerProtocol)
			{
				offline.SetActive(true);
				room.SetActive(false);
				lobby.SetActive(false);
			}
			else if (multiplayer.State is MultiplayerInactiveState)
			{
				offline.SetActive(false);
				room.SetActive(false);
				lobby.SetActive(true);
			}
			else if (multiplayer.State is MultiplayerLobbyRoomState)
			{
				offline.SetActive(false);
				room.SetActive(true);
				lobby.SetActive(false);
			}
			else if (multiplayer.State is MultiplayerCreateRoomState)
			{
				offline.SetActive(false);
				room.SetActive(false);
				lobby.SetActive(false);
				showTransition = true;

				OrcaAnalytics.TrackPartyEvent(OrcaAnalyticEvents.Party.Create);
			}
			else if (multiplayer.State is MultiplayerJoinPartyState)
			{
				offline.SetActive(false);
				room.SetActive(false);
				lobby.SetActive(false);
				showTransition = true;

				OrcaAnalytics.TrackPartyEvent(OrcaAnalyticEvents.Party.Join);
			}
			else if (multiplayer.State is MultiplayerInRaceState)
			{
				offline.SetActive(false);
				room.SetActive(false);
				lobby.SetActive(false);
			}
			else
			{
				// just default to offline
				offline.SetActive(true);
				room.SetActive(false);
				lobby.SetActive(false);
			}
		}

		if (showTransition)
		{
			// Use SAUITransitions to block user input while the transition is going on
			if (transitionLock == null)
			{
				transitionLock = RootUI.Instance.Transitions.Show("quick");
			}
		}
		else
		{
			EndTransition();
		}
  }

	void EndTransition()
	{
		if (transitionLock != null)
		{
			transitionLock.Release();
			transitionLock = null;
		}
	}
}
