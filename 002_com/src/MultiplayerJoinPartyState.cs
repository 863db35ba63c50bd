/*
 * Joins an existing party room chosen by the caller. When TargetRoom is set, TransitionFrom
 * switches the race type to party, shows a "quick" transition lock and starts JoinRoomTask. The
 * task pumps the protocol's join enumerator and waits for server time, then lets the room state
 * pick the next state; on failure it exits the room. TransitionTo stops the coroutine and releases
 * the lock.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca.model;

public class MultiplayerJoinPartyState : MultiplayerState
{
    public MultiplayerRoom TargetRoom;

    private Coroutine joinCoroutine;
    private com.torvinex.unityui.SAUITransitionLock transition;

    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);

        // With a null TargetRoom nothing is started, and the state stays active without a join.
        if (TargetRoom != null)
        {
            this.Multiplayer.MultiplayerType = RaceType.Party;
            transition = RootUI.Instance.Transitions.Show("quick");

            joinCoroutine = Session.Instance.StartCoroutine(JoinRoomTask());
        }
    }

    public override void TransitionTo(MultiplayerState newState)
    {
        base.TransitionTo(newState);
        
        CleanUp();
		
		if (transition != null)
		{
			transition.Release();
		}
    }
    #endregion

    private System.Collections.IEnumerator JoinRoomTask()
    {
        MultiplayerProtocolResult result = new MultiplayerProtocolResult();

        System.Collections.IEnumerator task = Protocol.JoinRoom(result, TargetRoom);
        while (task.MoveNext())
        {
            yield return task.Current;
        }

        if (result.Success)
        {
            Logger.DebugCh("Multiplayer", "JoinedRoom");

			// Wait until the server time has kicked in
			while (Multiplayer.ServerTimeMs == 0)
			{
				yield return new WaitForEndOfFrame();
			}

            UpdateStateBasedOnRoomState();
        }
        else
        {
            this.Multiplayer.ExitRoom();
        }
    }

    private void CleanUp()
    {
        if (joinCoroutine != null)
        {
            Session.Instance.StopCoroutine(joinCoroutine);
        }
    }
}
