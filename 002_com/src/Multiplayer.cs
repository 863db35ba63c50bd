/*
 * Holds the current multiplayer state object and the network protocol that all room, player,
 * connection and clock queries are forwarded to. Init chooses a Photon protocol or a local offline
 * one. SetState creates the next state and runs Init, the optional populator, TransitionTo on the
 * old state and TransitionFrom on the new one, then raises StateChanged. Any of these steps may
 * call SetState again, so after each step it checks whether the state was already replaced and
 * abandons its own change if so. Protocol is null until Init runs, so Room, IsMasterClient,
 * Connected and ServerTimeMs throw NullReferenceException before then.
 */
using System;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;

public class Multiplayer
{
	public Multiplayer()
	{
		// The constructor stores this inactive state without calling its Init. The later
		// Init(bool) call asks for the same type unforced, so it keeps this instance.
		this.state = new MultiplayerInactiveState();
	}

	public event Action<MultiplayerState, MultiplayerState> StateChanged;

	public RaceType MultiplayerType
	{
		get
		{
			return this._MultiplayerType;
		}
		set
		{
			// DailyChallenge and Tutorial get a fresh random id here, which GetRaceID returns
			// while Room is null. Every other type clears the id to empty.
			if (value == RaceType.DailyChallenge || value == RaceType.Tutorial)
			{
				RoomID roomID = new RoomID();
				this.SinglePlayerRoomId = roomID.Id;
			}
			else
			{
				this.SinglePlayerRoomId = string.Empty;
			}
			this._MultiplayerType = value;
		}
	}

	public IMultiplayerProtocol Protocol
	{
		get
		{
			return this.protocol;
		}
	}

	public MultiplayerState State
	{
		get
		{
			return this.state;
		}
	}

	public MultiplayerRoom Room
	{
		get
		{
			return this.Protocol.Room;
		}
	}

	public PlayerMultiplayer[] Players
	{
		get
		{
			// Returns an empty array instead of null when there is no room.
			return (this.Room == null) ? new PlayerMultiplayer[0] : this.Room.Players;
		}
	}

	public bool IsMasterClient
	{
		get
		{
			return this.Protocol.IsMasterClient;
		}
	}

	public bool Connected
	{
		get
		{
			return this.Protocol.Connected;
		}
	}

	public long ServerTimeMs
	{
		get
		{
			return this.Protocol.ServerTimeMs;
		}
	}

	public string GetRaceID()
	{
		return (this.Room == null) ? this.SinglePlayerRoomId : this.Room.RoomId;
	}

	public void Init(bool online)
	{
		// Photon is used only when the caller asks for online play and the PhotonMultiplayer
		// feature flag is on. Otherwise the local protocol is used.
		if (online && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PhotonMultiplayer))
		{
			this.protocol = new GameObject("PhotonMultiplayer").AddComponent<PhotonMultiplayerProtocol>();
			this.protocol.Init(this);
		}
		else
		{
			this.InitOfflineProtocol();
		}
		this.SetState<MultiplayerInactiveState>(null, false);
	}

	private void InitOfflineProtocol()
	{
		this.protocol = new LocalMultiplayerProtocol();
		this.protocol.Init(this);
	}

	public void SwitchOffline()
	{
		Logger.ErrorCh("Multiplayer", ErrorCodes.MultiplayerPhotonNotAvailable, new object[]
		{
			"Network protocol switched to offline",
			this.state
		});
		// Only the protocol object is replaced; the current state is left as it is.
		this.InitOfflineProtocol();
	}

	public void Update()
	{
		if (this.state != null)
		{
			this.state.Update();
		}
	}

	public void Stop()
	{
		// Forces the inactive state first and only then stops the protocol.
		this.Disconnect();
		if (this.protocol != null)
		{
			this.protocol.Stop();
		}
	}

	public void Disconnect()
	{
		// forced is true, so a fresh inactive state replaces the current one even when it is
		// already inactive.
		this.SetState<MultiplayerInactiveState>(null, true);
	}

	public void ExitRoom()
	{
		OrcaAnalytics.TrackPartyEvent(OrcaAnalyticEvents.Party.Exit);
		this.Disconnect();
	}

	public T SetState<T>(Action<T> populator = null, bool forced = false) where T : MultiplayerState
	{
		// A state is replaced when there is none, when forced is set, or when the type differs.
		// For the same type unforced, the current state is returned and the populator is not
		// called.
		if (this.state == null || forced || this.state.GetType() != typeof(T))
		{
			T newState = Activator.CreateInstance<T>();
			MultiplayerState previousState = this.state;
			// Continues only if Init succeeds and Init did not itself switch the state to another
			// object.
			if (newState.Init(this) && this.state == previousState)
			{
				Logger.InfoCh("Multiplayer", new object[]
				{
					string.Format("Multiplayer state {0} -> {1})", this.state, newState)
				});
				if (populator != null)
				{
					populator(newState);
					// If the populator switched the state elsewhere, this transition is abandoned
					// and null is returned.
					if (this.state != null && this.state != previousState)
					{
						return null;
					}
				}
				if (this.state != null)
				{
					this.state.TransitionTo(newState);
					// The same check as above is repeated after the old state's TransitionTo hook
					// runs.
					if (this.state != previousState)
					{
						return null;
					}
				}
				this.state = newState;
				newState.TransitionFrom(previousState);
				// StateChanged fires only if TransitionFrom left the new state in place. Its
				// arguments are the new state first, then the previous state.
				if (this.state == newState && this.StateChanged != null)
				{
					this.StateChanged(newState, previousState);
				}
			}
			else
			{
				Logger.WarnCh("Multiplayer", new object[]
				{
					"Set State FAILED for " + typeof(T).Name + ". current: " + this.state
				});
			}
		}
		// If another call installed a state of a different type, or Init failed while the current
		// state is not a T, the as cast yields null.
		return this.state as T;
	}

	public void DrawDebugGUI()
	{
	}

	private RaceType _MultiplayerType;

	private string SinglePlayerRoomId;

	private IMultiplayerProtocol protocol;

	private MultiplayerState state;
}
