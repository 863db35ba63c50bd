using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Front end of analytics. TrackEvent stamps an event with the root and session fields, shapes it
/// by the game's schema and queues it; Flush writes the queue to the log, one JSON line an event,
/// on the analytics channel. Times are server milliseconds.
/// </summary>
public static class Analytics
{
	public const string SessionLength = "session:length";

	private static readonly ObjectSchemaMapper mapper = new ObjectSchemaMapper(new OrcaObjectSchema());
	private static readonly List<Dictionary<string, object>> queued = new List<Dictionary<string, object>>();
	private static long sessionStartTime = ServerTime.NowMs;
	private static string sessionId;
	private static int sequence;

	public static void GenerateSessionStartTime()
	{
		sessionStartTime = ServerTime.NowMs;
	}

	public static void GenerateSessionGUID()
	{
		sessionId = Guid.NewGuid().ToString();
		sequence = 0;
	}

	/// <summary>
	/// The session's length in seconds.
	/// </summary>
	public static void AddSessionEndParameters(Dictionary<string, object> parameters)
	{
		parameters[SessionLength] = (ServerTime.NowMs - sessionStartTime) / 1000;
	}

	/// <summary>
	/// An event that the schema does not know is logged as a warning and dropped.
	/// </summary>
	public static void TrackEvent(string eventName, Dictionary<string, object> parameters)
	{
		parameters["root:event_time"] = ServerTime.NowMs;
		parameters["root:event_id"] = Guid.NewGuid().ToString();
		parameters["root:event_sequence"] = ++sequence;
		parameters["root:event_version"] = 1;
		parameters["root:event_type"] = eventName;
		parameters["session:session_id"] = sessionId;
		parameters["session:start_time"] = sessionStartTime;

		Dictionary<string, object> mapped = mapper.Map(eventName, parameters);
		if (mapped == null)
		{
			Logger.WarnCh(AnalyticsLogChannels.Analytics, "No schema for event", eventName);
			return;
		}
		queued.Add(mapped);
	}

	public static void Flush()
	{
		foreach (Dictionary<string, object> analyticsEvent in queued)
		{
			Logger.InfoCh(AnalyticsLogChannels.Analytics, JsonWriter.Serialize(analyticsEvent));
		}
		queued.Clear();
	}
}
