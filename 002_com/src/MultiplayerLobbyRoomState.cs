/*
 * Holds players in a room until they are ready, then moves the room to load-out. Arena rooms skip
 * the lobby and go straight to load-out on entry, while party users are marked InRoom. The master
 * client's Update tracks elapsed time and readiness. SetRoomToLoadout sets the room timings and
 * state, then switches to the load-out state.
 */
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class MultiplayerLobbyRoomState : MultiplayerState
{
    private float waitingSeconds = 0;
    private float readyForSeconds = 0;
    
    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);

        ValidateInRoom();

        if (this.Multiplayer.MultiplayerType == RaceType.Arena)
        {
            SetRoomToLoadout();
        }
        else
        {
            UserMultiplayer.State = PlayerMultiplayer.PlayerState.InRoom;
        }

    }

    #endregion

    public void SetUserReady()
    {
        Validate(PlayerMultiplayer.PlayerState.InRoom);

        UserMultiplayer.State = PlayerMultiplayer.PlayerState.InRoomReady;
    }

    public override void Update()
    {
        base.Update();

        waitingSeconds += UnityEngine.Time.deltaTime;

        if (IsMasterClient && this.Multiplayer.Room != null && this.Multiplayer.Room.State == MultiplayerRoom.RoomState.Room)
        {
            bool allReady = AllPlayersAtState(PlayerMultiplayer.PlayerState.InRoomReady);
            double timeoutSecs = Config.Shared.Settings.Multiplayer.lobbyWaitForPlayersTimeout.TotalSeconds;
            
            // The reason this has a slight overshoot, is that we want allReady to be a little more likely to start a game than the timeout
            if (allReady || waitingSeconds >= timeoutSecs - 1)
            {
                // Either condition must hold for a full second before load-out. Example: with a
                // 30-second timeout the start condition holds once waitingSeconds reaches 29.
                // readyForSeconds then builds up 1 second, so load-out begins about 30 seconds in.
                readyForSeconds += UnityEngine.Time.deltaTime;
                if (readyForSeconds >= 1)
                {
                    SetRoomToLoadout();
                }
            }
            else
            {
                readyForSeconds = 0;
            }
        }

        UpdateStateBasedOnRoomState();
    }

    private void SetRoomToLoadout()
    {
		MultiplayerConfig config = Config.Shared.Settings.Multiplayer;

        // Only the master client sets LoadOutEndTime; every caller sets RoomCloseTime and the room
        // state.
        if (Multiplayer.IsMasterClient)
        {
            this.Multiplayer.Room.LoadOutEndTime = Multiplayer.ServerTimeMs + (long)(config.loadOutDuration.TotalMilliseconds);
        }

		this.Room.RoomCloseTime = this.Multiplayer.ServerTimeMs + config.lobbyFillTimeMsecs;
        this.Multiplayer.Room.State = MultiplayerRoom.RoomState.LoadOut;
        
        this.Multiplayer.SetState<MultiplayerLoadoutState>();
    }
}
