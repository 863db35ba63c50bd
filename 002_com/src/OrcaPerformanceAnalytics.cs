/*
 * Adds the shared Orca parameters to performance events, plus the race ID when a profile exists
 * and a multiplayer room is open.
 */
using System.Collections.Generic;

public class OrcaPerformanceAnalytics : PerformanceAnalytics
{
	public override void AddCommonParameters(Dictionary<string, object> parameters)
	{
		OrcaAnalytics.AddCommonParameters(parameters);

		if (Session.HasProfile)
		{
			Multiplayer multiplayer = Session.Instance.Multiplayer;
			if (multiplayer != null && multiplayer.Room != null)
			{
				parameters[OrcaAnalyticParams.Race.RaceId] = multiplayer.GetRaceID();
			}
		}
	}
}
