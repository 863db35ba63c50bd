/*
 * Creates a new named multiplayer room and then moves into the lobby. TransitionFrom requires the
 * previous state to be inactive and RoomName and Type to be set. It then shows a "quick"
 * transition lock and starts CreateRoomTask on the session's coroutine runner. The task pumps the
 * protocol's CreateRoom enumerator to completion. On success it waits for server time and switches
 * to the lobby state; otherwise it exits the room and may show a dialog. TransitionTo releases the
 * lock.
 */
using System;
using System.Collections.Generic;
using com.torvinex.orca.model;

public class MultiplayerCreateRoomState : MultiplayerState
{
    /// <summary>
    /// Must be set before the transition; a null or empty name makes TransitionFrom throw.
    /// </summary>
    public string RoomName;
    public RaceType Type;

    private com.torvinex.unityui.SAUITransitionLock transition;

    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);
        
        if (!(previousState is MultiplayerInactiveState))
        {
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting inactive state but " + previousState);
        }
        if (string.IsNullOrEmpty(RoomName))
        {
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting room name");
        }
        if (Type == RaceType.NA)
        {
            throw new GameException(ErrorCodes.MultiplayerInvalidState, "Expecting type");
        }

        transition = RootUI.Instance.Transitions.Show("quick");

        Session.Instance.StartCoroutine(CreateRoomTask());
    }

    public override void TransitionTo(MultiplayerState newState)
    {
        base.TransitionTo(newState);
	
		if (transition != null)
		{
			transition.Release();
		}
    }

    #endregion

    private System.Collections.IEnumerator CreateRoomTask()
    {
        this.Multiplayer.MultiplayerType = this.Type;

        MultiplayerProtocolResult result = new MultiplayerProtocolResult();
        // The enumerator is stepped by hand and each yielded value is yielded again, so its waits
        // run inside this coroutine.
        System.Collections.IEnumerator task = Protocol.CreateRoom(RoomName, result, null);
        while (task.MoveNext())
        {
            yield return task.Current;
        }

        if (result.Success)
        {
            Logger.DebugCh("Multiplayer", "CreatedRoom");

			// Wait until the server time has kicked in
			while (Multiplayer.ServerTimeMs == 0)
			{
				yield return new UnityEngine.WaitForEndOfFrame();
			}

			this.Room.State = MultiplayerRoom.RoomState.Room;
            this.Multiplayer.SetState<MultiplayerLobbyRoomState>();
        }
        else
        {
            Logger.WarnCh("Multiplayer", "CreatedRoom FAILED!?");
            this.Multiplayer.ExitRoom();
			
			if (result.RoomAlreadyExists)
			{
				GenericCharacterDialog.Show(Config.Shared.Settings.UI.roomAlreadyExists);
			} else if (result.Unavailable) {
				GenericCharacterDialog.Show(Config.Shared.Settings.UI.multiplayerUnavailable);
			}
        }
    }
}
