/*
 * Converts per-player stats, keyed by string, into a RoomStatsTO. The array grows by one per
 * entry, and with no entries it is empty, not null.
 */
using System.Collections.Generic;
using com.torvinex.orca.model;

public class RoomStatistics
{
	public RoomStatsTO AsTO()
	{
		RoomStatsTO roomStatsTO = new RoomStatsTO();
		roomStatsTO.playersStats = new PlayerStatsTO[0];
		foreach (KeyValuePair<string, PlayerStats> keyValuePair in this.playerStats)
		{
			ArrayUtils.AddToArray<PlayerStatsTO>(ref roomStatsTO.playersStats, keyValuePair.Value.AsTO());
		}
		return roomStatsTO;
	}

	private Dictionary<string, PlayerStats> playerStats = new Dictionary<string, PlayerStats>();
}
