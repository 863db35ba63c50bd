using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

/// <summary>
/// Arena matchmaking: retries joining with a widening power range until the scan time ends, then
/// creates a room.
/// </summary>
public class MultiplayerJoinArenaState : MultiplayerState
{
    public Action Failed;

    private DateTime _joinTime = DateTime.MinValue;
    private DateTime _waitUntil = DateTime.MinValue;
    private AnimationCurve _searchCurve;
    
    private TrackTemplate track;
    private Coroutine joinCoroutine;
    private Coroutine createCoroutine;
    private MultiplayerProtocolResult joinWaitingResult;
    
    private com.torvinex.unityui.SAUITransitionLock transition;

    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);

        this.Multiplayer.MultiplayerType = RaceType.Arena;
		
		_joinTime = DateTime.Now;
		_searchCurve = Config.Shared.Settings.Multiplayer.matchingSearchCurve.ToCurve();
        _waitUntil = _joinTime.Add(Config.Shared.Settings.Multiplayer.scanForRoom);

        // Get track for the arena dependent on how many races have been run.
        // Note that this is read at start, and isn't updated if we need to create another room on a retry
        // or we join one underway with a different race count.
        // this should be acceptable, as this code is mainly just for tutorial races in arena 0.
        int numRaces = Session.Instance.Profile.Records.GetNumRacesInCurrentArena();
		TrackTemplate[] initialPlayList = Session.Instance.Profile.Arena.GetCurrentArena().initialPlayList;
        Logger.DebugCh("World", "Races For Arena", numRaces);
		// Track is picked only while the race count is within the initial playlist; otherwise it
		// stays null.
		if (initialPlayList != null && numRaces < initialPlayList.Length)
		{
			track = initialPlayList[numRaces];
		}

        joinCoroutine = Session.Instance.StartCoroutine(JoinRoomTask(0));
    }

    public override void TransitionTo(MultiplayerState newState)
    {
        base.TransitionTo(newState);
        
        if (createCoroutine != null)
        {
            Session.Instance.StopCoroutine(createCoroutine);
        }
        CleanUp();
		
		if (transition != null)
		{
			transition.Release();
		}
    }

    private void CleanUp()
    {
        if (joinCoroutine != null)
        {
            Session.Instance.StopCoroutine(joinCoroutine);
        }
    }
    #endregion

    public TimeSpan EstimatedTimeRemaining()
    {
        return _waitUntil - DateTime.Now;
    }
    
    private System.Collections.IEnumerator JoinRoomTask(float delaySecs)
    {
        if (delaySecs > 0)
        {
            // Any positive delay waits exactly one second; delaySecs only decides whether to wait.
            yield return new WaitForSeconds(1.0f); // 1 second cooldown between requests
        }

        joinWaitingResult = new MultiplayerProtocolResult();
		
        TimeSpan maxTimeToMatch = _waitUntil - _joinTime;
        TimeSpan currentTime = DateTime.Now - _joinTime;
        // Share of scan time used, capped at 1, e.g. 3 s into a 10 s scan gives 0.3.
        float proportion = Math.Min(1.0f, ((float) currentTime.Ticks) / ((float) maxTimeToMatch.Ticks));
        float searchAmount = _searchCurve.Evaluate(proportion);

        // If the system is under heavy load the response can be slower, as we will be hitting the db more often.
        // The server is kind of adaptive and will decrease the rate of table fallbacks, but don't increase the rate
        // of requests because we ask for a smaller range.
        int upperPower = (int)(Session.Instance.Profile.Power + (Config.Shared.Settings.Multiplayer.matchingMaxElo * searchAmount));
        // Range is Power plus min/max Elo scaled by the curve; matchingMinElo is added, so a
        // negative value puts the bound below Power.
        int lowerPower = (int)(Session.Instance.Profile.Power + (Config.Shared.Settings.Multiplayer.matchingMinElo * searchAmount));
        
        System.Collections.IEnumerator task = Protocol.JoinRoom(joinWaitingResult, null, lowerPower, upperPower, track);
        while (task.MoveNext())
        {
            yield return task.Current;
        }

        if (joinWaitingResult.Success)
        {
            yield return Joined();
        }
		else if (joinWaitingResult.Unavailable)
		{
			// Service unavailable: switches offline and creates a room instead of retrying.
			this.Multiplayer.SwitchOffline ();
			CreateRoom ();
		}
        else
        {
            JoinFailed();
        }

        // Cleared last; CreateRoomTask waits on this so a create never overlaps a join.
        joinWaitingResult = null;
    }

    private void JoinFailed()
    {
        if (DateTime.Now < _waitUntil)
        {
            Logger.DebugCh("Matchmaking", "Failed to join room, retrying...");
            joinCoroutine = Session.Instance.StartCoroutine(JoinRoomTask(1));
        }
        else
        {
            Logger.DebugCh("Matchmaking", "Failed to join room, creating new room");
            CreateRoom();
        }
    }

    public void SkipWaitingAndCreateRoom()
    {
        CreateRoom();
    }

    private void CreateRoom()
    {
        createCoroutine = Session.Instance.StartCoroutine(CreateRoomTask());
    }

    private System.Collections.IEnumerator CreateRoomTask()
    {
        while (joinWaitingResult != null)
        {
            yield return null;
        }

        transition = RootUI.Instance.Transitions.Show("quick");

        CleanUp();

        MultiplayerProtocolResult result = new MultiplayerProtocolResult();

        System.Collections.IEnumerator task = Protocol.CreateRoom(null, result, track);
        while (task.MoveNext())
        {
            yield return task.Current;
        }

        if (result.Success)
        {
            yield return Joined();
        }
        else
        {
            if (Failed != null)
            {
                Failed();
            }
            this.Cancel();
        }
    }
    
    public void Cancel()
    {
        this.Multiplayer.ExitRoom();
    }

    private System.Collections.IEnumerator Joined()
    {
        Logger.DebugCh("Multiplayer", "JoinedRoom");

        // Wait until the server time has kicked in
        while (Multiplayer.ServerTimeMs == 0)
        {
            yield return new WaitForEndOfFrame();
        }

        this.Multiplayer.SetState<MultiplayerLobbyRoomState>();
    }
}
