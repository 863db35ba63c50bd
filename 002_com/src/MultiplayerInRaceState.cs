/*
 * Runs a multiplayer race from scene load to race end. TransitionFrom checks the user is in a
 * room, clears kart sync callbacks, marks the user as loading and starts RaceTask. RaceTask loads
 * the arena or party race scene, hooks the world's OnRaceEnded event and holds the countdown until
 * every included player reports PreRace or Racing. For party races, Update lets the master client
 * schedule the post-race timings once someone finishes, and it forces the race to end when
 * RaceEndTime passes. TransitionTo unhooks the world event and stops the coroutine; OnRaceEnded
 * picks the next state from the room state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using com.torvinex.orca;

public class MultiplayerInRaceState : MultiplayerState
{
    private Coroutine coroutine;
    private KartWorld world;

    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);

        ValidateInRoom();

        // With these callbacks null, the per-player sync objects skip reading and writing kart
        // data, so nothing from an earlier race is fed into old handlers.
        CleanUpSyncStreamReadWrite();

        UserMultiplayer.State = PlayerMultiplayer.PlayerState.LoadingRace;
        coroutine = Session.Instance.StartCoroutine(RaceTask());
    }

    public override void TransitionTo(MultiplayerState newState)
    {
        base.TransitionTo(newState);
        
        CleanUpSyncStreamReadWrite();

        if (world != null)
        {
            world.OnRaceEnded -= OnRaceEnded;
        }

        if (coroutine != null)
        {
            // Stopping the coroutine keeps an unfinished RaceTask from changing player or world
            // state after this state is left.
            Session.Instance.StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    private System.Collections.IEnumerator RaceTask()
    {
        if (Multiplayer.MultiplayerType == RaceType.Arena)
        {
            // In arena races only players whose ids the master client put in PlayersIncludedInRace
            // load the race; anyone else leaves the room.
            if (Room.PlayersIncludedInRace.Contains(UserMultiplayer.Id))
            {
                yield return Session.Instance.Scenes.GoToMultiplayerArenaRace();
            }
            else
            {
                Debug.LogWarning("Master client din't include you in race, exiting...");
                Multiplayer.ExitRoom();
            }
        }
        else
        {
            yield return Session.Instance.Scenes.GoToMultiplayerPartyRace();
        }

        if (WorldView.Current)
        {
            world = WorldView.Current.World;
            world.OnRaceEnded += OnRaceEnded;

            // The countdown sync runs only when the local profile is a competitor; otherwise the
            // user is simply marked Racing.
            if (world.Setup.Competitors.Exists(delegate(CompetitorSetup c) { return c.Player == Session.Instance.Profile.Multiplayer; }))
            {
                world.PreRaceIntroDone = false;
                world.WaitBeforeCountDown = true;
                while (world.State != KartWorldState.PreRaceSync)
                {
                    yield return null;
                }

                UserMultiplayer.State = PlayerMultiplayer.PlayerState.PreRace;
                // Included players who are no longer in the room count as ready, so a leaver
                // cannot block the start; if the world moves past PreRaceSync early, it is pushed
                // back.
                while (!AllRacingPlayersAtState(PlayerMultiplayer.PlayerState.PreRace, PlayerMultiplayer.PlayerState.Racing))
                {
                    yield return null;

                    if (world.State != KartWorldState.PreRaceSync)
                    {
                        world.SetState(KartWorldState.PreRaceSync);
                    }
                }

                world.WaitBeforeCountDown = false;
            }

            UserMultiplayer.State = PlayerMultiplayer.PlayerState.Racing;
        }
    }
    
    /// <summary>
    /// AI players keep their sync callbacks on their own profiles, so both human and AI players are
    /// cleared.
    /// </summary>
    private void CleanUpSyncStreamReadWrite()
    {
        if (Multiplayer.Room != null)
        {
            foreach (PlayerMultiplayer player in Multiplayer.Room.Players)
            {
                player.KartSyncReceived = null;
                player.KartSyncRequested = null;
            }
            
            foreach (PlayerProfile player in Multiplayer.Room.GetAiPlayers())
            {
                player.Multiplayer.KartSyncReceived = null;
                player.Multiplayer.KartSyncRequested = null;
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (world != null && this.Multiplayer.MultiplayerType == RaceType.Party)
        {
            // The master client schedules the post-race timings once, when the first kart finishes
            // or all players have finished; setting RaceEndTime keeps this branch from running
            // again.
            if (IsMasterClient && !this.Room.RaceEndTime.HasValue)
            {
                bool anyFinished = world.Karts.Karts.Exists(delegate(KartEntity k) { return k.HasFinishedRace(); });
                if (anyFinished || world.State == KartWorldState.AllPlayersFinished)
                {
                    MultiplayerConfig config = Config.Shared.Settings.Multiplayer;
                    // Example: with finishing times of 5000 and 3000 ms and ServerTimeMs at
                    // 100000, RaceEndTime becomes 108000. LoadOutEndTime and RoomCloseTime then
                    // add the load-out and lobby-fill durations to that 108000.
                    long raceFinishingDuration = config.raceFinishingUpTimeMsecs + config.raceEndAfterFinishingUpTimeMsecs;

					// Decide next track for the next party race
					var arenaTemplate = Session.Instance.Profile.Arena.GetCurrentArena();
					Room.Track = MultiplayerRoom.PickNextTrack(Room.Track, arenaTemplate);

					// Now we enter a postrace state for x secs
					Room.RaceEndTime    = Multiplayer.ServerTimeMs + raceFinishingDuration;
					Room.LoadOutEndTime = Multiplayer.ServerTimeMs + raceFinishingDuration
																   + config.loadOutDurationMsecs;
					Room.RoomCloseTime = Multiplayer.ServerTimeMs + raceFinishingDuration
										 + config.lobbyFillTimeMsecs;
					Room.State = MultiplayerRoom.RoomState.PostRace;
                }
            }
            else if (Room.RaceEndTime <= Multiplayer.ServerTimeMs)
            {
				// Reached by non-master clients, or by the master once the timings are set; a null
				// RaceEndTime compares false, so nothing happens until a time is scheduled and
				// passed.
				ForceQuitRace();
				return; // no need to continue with this thing
            }
        }

		// Keep running state management after finishing
		UpdateStateBasedOnRoomState();
    }

	/// <summary>
	/// Without a room this override does nothing, so the base Unknown case that returns to the main
	/// menu is not applied here. During PostRace the race scene stays until OnRaceEnded runs.
	/// </summary>
	protected override void UpdateStateBasedOnRoomState()
	{
		// Don't let the custom state management run if we have a room and we are in postrace
		if (Room != null && Room.State != MultiplayerRoom.RoomState.PostRace)
		{
			base.UpdateStateBasedOnRoomState();
		}
	}

	/// <summary>
	/// With no world there is no OnRaceEnded subscription, so the handler is called directly after
	/// the main menu is loaded.
	/// </summary>
	private void ForceQuitRace()
	{
		if (world != null)
		{
			world.EndRace();
		} else {
			Session.Instance.Scenes.GoToMainMenu();
			OnRaceEnded();
		}
	}

    private void OnRaceEnded()
    {
        UserMultiplayer.State = PlayerMultiplayer.PlayerState.Spectating;

        if (Room == null)
        {
            this.Multiplayer.SetState<MultiplayerInactiveState>();
        }
        else
        {
            // Only party races re-enter the room after a race. Calling the base method directly
            // bypasses the PostRace guard above and moves to the load-out state.
            bool reenter =  Room.State == MultiplayerRoom.RoomState.PostRace ||
                            Room.State == MultiplayerRoom.RoomState.LoadOut;

            if (reenter)
            {
                if (Multiplayer.MultiplayerType == RaceType.Party)
                {
                    base.UpdateStateBasedOnRoomState();
                }
                else
                {
                    this.Multiplayer.SetState<MultiplayerInactiveState>();
                }
            }
            else
            {
                this.Multiplayer.SetState<MultiplayerInactiveState>();
            }
        }
    }

    #endregion
}
