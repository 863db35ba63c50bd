/*
 * Updates a time-trial overlay each frame from the player's kart: speed, current lap, best lap, a
 * list of recent lap times, and a wipe graphic shown in the last moments of a fall. The kart is
 * looked up each frame until the world view provides one.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca;

public class TimeTrialHud : MonoBehaviour
{
	public OrcaTextSymbol Speedo;
	public OrcaTextSymbol CurrentLap;
	public OrcaTextSymbol BestLap;
	public OrcaTextSymbol[] LastLaps;

	public GameObject FallOffScreenWipe;

	private KartEntity kart;
	private int lapCount;

	private void Start()
	{
		// Reset our stuff.
		if (LastLaps != null)
		{
			foreach (var prevLap in LastLaps)
			{
				prevLap.text = "--.---";
			}
		}
		if (BestLap != null)
		{
			BestLap.text = "--.---";
		}
	}

	private void Update()
	{
		if (kart == null && WorldView.Current != null)
		{
			kart = WorldView.Current.GetPlayerKart();
		}
		if (kart != null)
		{
			if (Speedo != null)
			{
				// Metres per second times 2.23694 gives miles per hour, so 10 m/s shows as about
				// 22.4 mph.
				Speedo.text = StringUtils.AddCommasToFloat(kart.GetSpeedInMetresPerSec() * 2.23694f, 1) + " mph";
			}
			if (CurrentLap != null)
			{
				CurrentLap.text = StringUtils.AddCommasToFloat(kart.GetCurrentLapTime(), 3);
			}
			// Check lap number.
			if (lapCount != kart.GetLap())
			{
				// lapCount starts at 0, so the first lap change only records the number. Each
				// later change means a lap has just finished.
				if (lapCount > 0)
				{
					// Update best lap time.
					if (BestLap != null)
					{
						BestLap.text = StringUtils.AddCommasToFloat(kart.GetBestLapTime(), 3);
					}
					var lapTime = kart.GetLastLapTime();
					// Update previous lap time (move them all down in the list)
					if (LastLaps != null && LastLaps.Length > 0)
					{
						// The newest time goes in slot 0 and older ones move down. With three
						// slots holding A, B and C, a new time N gives N, A, B, and C drops off.
						for (int i = LastLaps.Length - 2; i >= 0; i--)
						{
							LastLaps[i + 1].text = LastLaps[i].text;
						}
						LastLaps[0].text = StringUtils.AddCommasToFloat(lapTime, 3);
					}

				}
				lapCount = kart.GetLap();
			}
		}
		// Misc.
		if (FallOffScreenWipe != null)
		{
			// Enable the wipe graphics as we fall off.
			if (kart != null && kart.IsFallingOff() && kart.FallOffTimeRemaining() < 0.2f && !FallOffScreenWipe.activeInHierarchy)
			{
				FallOffScreenWipe.SetActive(true);
			}
		}
	}

	public void QuitClicked()
	{
		App.Instance.Restart();
	}
}
