/*
 * Init starts the pre-race music and subscribes to world events. The music switches to race music
 * on entering MidRace, and the listener unsubscribes when the race ends.
 */
using UnityEngine;

public class WorldMusicListener : KartWorldComponent 
{
	public void Init()
	{
		World.OnStateChanged += OnStateChanged;
		World.OnRaceEnded += OnRaceEnded;

		Sound.SwitchMusic(Setup.Track.preRaceMusic);
	}

	private void OnStateChanged(KartWorldState oldState, KartWorldState newState)
	{
		switch(newState)
		{
		case KartWorldState.MidRace:
			Sound.SwitchMusic(Setup.Track.raceMusic);
			break;
		}
	}

	private void RemoveWorldListeners()
	{
		if (World != null) {
			World.OnStateChanged -= OnStateChanged;
			World.OnRaceEnded -= OnRaceEnded;
		}
	}

	private void OnRaceEnded()
	{
		RemoveWorldListeners();
	}
}
