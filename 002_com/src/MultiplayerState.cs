/*
 * Base class for the states of the multiplayer state machine. Each state reaches the shared
 * Multiplayer object, its protocol and room, and the session's user profile through properties.
 * The owner calls Init, then TransitionFrom on entry and TransitionTo on exit, with Update in
 * between. UpdateStateBasedOnRoomState maps the room's state to the matching state class and
 * switches only when the current state differs. The Validate helpers throw GameException when the
 * user or room is in an unexpected state.
 */
using System;
using System.Linq;
using com.torvinex.orca.model;
using com.torvinex.orca;

public abstract class MultiplayerState
{
    public Multiplayer Multiplayer;

    public IMultiplayerProtocol Protocol { get { return this.Multiplayer.Protocol; } }
    public MultiplayerRoom Room { get { return this.Multiplayer.Room; } }

    public UserProfile Profile { get { return Session.Instance.Profile; }}
    /// <summary>
    /// Null when the session has no profile.
    /// </summary>
    public PlayerMultiplayer UserMultiplayer { get { return Profile == null ? null : Profile.Multiplayer; } }

    public bool IsMasterClient { get { return this.Multiplayer.IsMasterClient; }}
    
    /// <summary>
    /// Set to true on entry and false on exit by the base transition methods, so overrides must
    /// call the base.
    /// </summary>
    public bool Active { get; protected set; }

    public virtual bool Init(Multiplayer multiplayer)
    {
        this.Multiplayer = multiplayer;
        return true;
    }

    public virtual void TransitionFrom(MultiplayerState previousState)
    {
        Active = true;
    }
    
    public virtual void TransitionTo(MultiplayerState newState)
    {
        Active = false;
    }
    
    public virtual void Update()
    {
        // Extend
    }

    protected virtual void UpdateStateBasedOnRoomState()
    {
        // A missing room is treated as Unknown, which only returns a loaded race scene to the main
        // menu.
        MultiplayerRoom.RoomState roomState = (this.Room == null) ? MultiplayerRoom.RoomState.Unknown : this.Room.State;

        switch (roomState)
        {
            case MultiplayerRoom.RoomState.PostRace:
            case MultiplayerRoom.RoomState.LoadOut:
                // EnsureOnState returns true only when it switched, so the main menu is loaded
                // only on the switch into load-out or lobby, not on every update.
                if (EnsureOnState<MultiplayerLoadoutState>())
                {
                    if (WorldView.Current != null)
                        Session.Instance.Scenes.GoToMainMenu();
                }
                break;
            case MultiplayerRoom.RoomState.Race:
                EnsureOnState<MultiplayerInRaceState>();
                break;
            case MultiplayerRoom.RoomState.Room:
                if (EnsureOnState<MultiplayerLobbyRoomState>())
                {
                    if (WorldView.Current != null)
                        Session.Instance.Scenes.GoToMainMenu();
                }
                break;
            case MultiplayerRoom.RoomState.Unknown:
                if (WorldView.Current != null)
                    Session.Instance.Scenes.GoToMainMenu();
                break;
        }
    }
    
    /// <summary>
    /// Uses a type test, so a subclass of T also counts as already being in that state.
    /// </summary>
    private bool EnsureOnState<T>() where T : MultiplayerState
    {
        if (this.Multiplayer.State is T)
        {
            return false;
        }
        else
        {
            this.Multiplayer.SetState<T>();
            return true;
        }
    }

    protected virtual void ValidateInRoom()
    {
        if (Protocol.Room == null)
        {
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting to be in room."); 
        }
    }

    protected virtual void ValidateNotInRoom()
    {
        if (Protocol.Room != null)
        {
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting to be in room."); 
        }
    }

    protected virtual void Validate(params PlayerMultiplayer.PlayerState[] validStates)
    {
        // Array.IndexOf returns -1 when the user's state is not listed; the message joins the
        // allowed states with " or ".
        if (Array.IndexOf(validStates, UserMultiplayer.State) < 0)
        {
            string validStatesString = string.Join(" or ", Array.ConvertAll(validStates, delegate(PlayerMultiplayer.PlayerState a) { return a.ToString(); }));
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting user to be in " + validStatesString + " but " + UserMultiplayer.State);
        }
    }

    protected virtual void Validate(params MultiplayerRoom.RoomState[] validStates)
    {
        if (this.Room == null || Array.IndexOf(validStates, this.Room.State) < 0)
        {
            string validStatesString = string.Join(" or ", Array.ConvertAll(validStates, delegate(MultiplayerRoom.RoomState a) { return a.ToString(); }));
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting room to be in " + validStatesString + " but " + (this.Room == null ? "NO ROOM" : this.Room.State.ToString()));
        }
    }

    public bool AllPlayersAtState(PlayerMultiplayer.PlayerState state)
    {
        // Checks every player the Multiplayer object lists, whereas AllRacingPlayersAtState checks
        // only the room's included players.
        return this.Multiplayer.Players.All(p => p.State == state);
    }

    public bool AllRacingPlayersAtState(params PlayerMultiplayer.PlayerState[] states)
    {
        return this.Room.PlayersIncludedInRace.All(delegate(int pid)
        {
            PlayerMultiplayer p = ArrayUtils.Find<PlayerMultiplayer>(this.Room.Players, delegate(PlayerMultiplayer pl) { return pl.Id == pid; });
            // An included id with no matching room player counts as satisfied, so players who left
            // do not hold up the check.
            return p == null || ArrayUtils.Contains(states, p.State);
        });
    }
	
	/// <summary>
	/// Returns whether a disconnect message was shown; overrides can return false to stay silent.
	/// </summary>
	public virtual bool OnDisconnected(int errorCode)
	{
		return ShowDisconnectedError(errorCode);
	}

	public static bool ShowDisconnectedError(int errorCode)
	{
        string languageKey = "dialog-multiplayer-disconnected";
        string fallbackText = "Could not connect to server. Please check your internet connection.";
        
		// Lang.Tran is given English fallback text. The message is raised as an error incident
		// with the given code, and true is always returned.
		string message = Lang.Tran(languageKey, fallbackText);
        ErrorIncident incident = new ErrorIncident(errorCode, message);
        App.Instance.Errors.Throw(incident);

        return true;
	}
}
