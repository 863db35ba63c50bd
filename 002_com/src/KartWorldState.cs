using UnityEngine;

/// <summary>
/// Master state for the KartWorld instance. 
/// Cycles through through various states such as LoadingRace through AllPlayersFinished.
/// </summary>
public enum KartWorldState
{
	LoadingRace,
	PreRace,
	PreRaceSync,
	RaceCountdown,
	MidRace,
	PhotoFinish,
	PlayerFinished,
	AllPlayersFinished,
    PlayerQuit
}
