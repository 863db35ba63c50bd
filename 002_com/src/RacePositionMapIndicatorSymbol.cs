/*
 * Drives the markers on a race position map. Populate links markers to karts and hides the unused
 * ones. Update sorts the karts by position every frame, moves each marker relative to the player's
 * travelled distance, and at a fixed interval reorders the markers' siblings around the player.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RacePositionMapIndicatorSymbol : MonoBehaviour
{
	public RacePositionMapPlayerSymbol[] Players;

	private List<KartEntity> karts;

	private float positionUpdateTimer;
	
	public void Populate(List<KartEntity> karts, float totalSplineLength)
	{
		this.karts = karts;

		var kartCount = karts.Count;
		
		for (int i = 0, length = Players.Length; i < length; i++)
		{
			if (i < kartCount)
			{
				var kart = karts[i];
				var kartid = kart.KartId;
				
				// The marker is picked by KartId, while markers from kartCount upward are hidden
				// by index.
				Players[kartid].Link(kart);
			}
			else
			{
				Players[i].Show(false);
			}
		}
	}

	private void Update()
	{
		if (karts == null)
		{
			return;
		}

		List<KartEntity> sortedKarts = new List<KartEntity>();
		sortedKarts.AddRange(karts);
		// Subtracting positions orders the karts by ascending position value.
		sortedKarts.Sort((KartEntity a, KartEntity b) => {
			// compare as equal.
			return a.GetcurrentPosition() - b.GetcurrentPosition();
		});


		var playerIndex = sortedKarts.FindIndex(a => a.IsPlayerControlled());

		if (playerIndex == -1)
			return;

			
		var playerDistance = sortedKarts[playerIndex].GetTrackRunner().GetTotalTravelled();
		for (int i = 0; i < sortedKarts.Count; i ++)
		{
			var kart = sortedKarts[i];

			if (Players != null && Players.Length > kart.KartId && kart.KartId >= 0)
			{
				Players[kart.KartId].UpdatePosition(playerDistance);
			}
		}

		if (Time.time > positionUpdateTimer)
		{
			// Later siblings draw on top. This loop raises the karts ahead of the player in order,
			// and the next one raises the rest from last place back to the player. The player's
			// marker ends topmost, and nearer karts sit above farther ones.
			for (int i = 0; i < sortedKarts.Count; i++)
			{
				if (i == playerIndex)
					break;
						
				if (Players != null && Players.Length > sortedKarts[i].KartId && sortedKarts[i].KartId >= 0)
					Players[sortedKarts[i].KartId].transform.SetAsLastSibling();
			}
					
			for (int i = sortedKarts.Count - 1; i >= 0; i--) 
			{
				if (Players != null && Players.Length > sortedKarts[i].KartId && sortedKarts[i].KartId >= 0)
					Players[sortedKarts[i].KartId].transform.SetAsLastSibling();
						
				if (i == playerIndex)
					break;
			} 
			//Try every 300 miliseconds
			positionUpdateTimer = Time.time + 0.300f;
		}
	}
}
