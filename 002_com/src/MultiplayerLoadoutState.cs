using System.Linq;
using com.torvinex.orca.model;

/// <summary>
/// Loadout phase; the master decides when the race starts and moves the room between PostRace and
/// LoadOut.
/// </summary>
public class MultiplayerLoadoutState : MultiplayerState
{
    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);

        ValidateInRoom();

        Validate(MultiplayerRoom.RoomState.LoadOut, MultiplayerRoom.RoomState.PostRace);

        UserMultiplayer.State = PlayerMultiplayer.PlayerState.InLoadOut;

        Logger.DebugCh("Multiplayer", "Room Power", UserMultiplayer.Protocol.Room.Power);
    }
    
    #endregion

    public void LoadoutChanged(KartLoadoutData loadout)
    {
        Validate(PlayerMultiplayer.PlayerState.InLoadOut);

        UserMultiplayer.WriteLoadout(loadout);
    }

    public void SetUserReady(KartLoadoutData loadout)
    {
        Validate(PlayerMultiplayer.PlayerState.InLoadOut);

        UserMultiplayer.WriteLoadout(loadout);
        UserMultiplayer.State = PlayerMultiplayer.PlayerState.LoadOutReady;
    }
    
    public override void Update()
    {
        base.Update();

        if (IsMasterClient)
        {
            if (this.Room != null)
            {
                if (this.Room.State == MultiplayerRoom.RoomState.LoadOut)
                {
                    bool shouldStartRace = AllPlayersAtState(PlayerMultiplayer.PlayerState.LoadOutReady);
    
                    // Arena needs a full room unless it was closed; party can start with any
                    // count.
                    bool allowedPlayers = this.Room.PlayerCount == this.Room.MaxPlayers || this.Multiplayer.MultiplayerType == RaceType.Party;
                    bool raceRoomOpen = this.Multiplayer.Protocol.IsRoomOpen;

					// If it's an arena race we check the time left to close /////////
                    if (this.Multiplayer.MultiplayerType == RaceType.Arena)
					{
                        // Once the arena fill time passes, the room is closed so the waiting
                        // players can start.
                        if (this.Multiplayer.Room.RoomCloseTime != null && this.Multiplayer.Room.TimeRemainingToCloseRoom() <= 0)
						{
							// Close the room for joining
							if (raceRoomOpen)
							{
								this.Multiplayer.Protocol.CloseRoom();
								raceRoomOpen = false;
							}
						}
					}
	
					// Close the room for anyone else joining to stop a new player being held up and 
					// also to ensure we have a fair race.
					// Start when everyone is ready, or force a start once the loadout time is up.
					if ((shouldStartRace && (allowedPlayers || !raceRoomOpen)) ||
					    (this.Multiplayer.Room.LoadOutEndTime != null &&
					     this.Multiplayer.Room.TimeRemainingLoadingOutMsecs() <= 0))
	                {
	                    MasterStartRaceState();
	                }
	            }
                else if (this.Room.State == MultiplayerRoom.RoomState.PostRace)
                {
                    if (this.Room.RaceEndTime != null)
                    {
                        if (this.Room.RaceEndTime <= this.Multiplayer.ServerTimeMs)
                        {
                            // Move it on to loadout
                            this.Room.State = MultiplayerRoom.RoomState.LoadOut;
                        }
                    }
                }
            }
        }

        UpdateStateBasedOnRoomState();
    }

    private void MasterStartRaceState()
    {
        // The room ID changes for each race and the racer list is fixed now; clients not on the
        // list leave the arena race.
        this.Room.SetRandomRoomId();
		this.Room.RaceEndTime = null;
        this.Room.PlayersIncludedInRace = this.Room.Players.Select(p => p.Id).ToArray();

        this.Room.State = MultiplayerRoom.RoomState.Race;
    }
}
