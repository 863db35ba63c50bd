using System;
using System.Collections.Generic;

/// <summary>
/// Unix time conversions and time spans written for display.
/// </summary>
public static class DateUtils
{
	public static DateTime UnixMsToDateTime(long milliseconds)
	{
		return raksha.RakshaConstants.Epoch.AddMilliseconds(milliseconds);
	}

	public static long DateTimeToUnixMs(DateTime time)
	{
		return (long)(time.ToUniversalTime() - raksha.RakshaConstants.Epoch).TotalMilliseconds;
	}

	public static int DateTimeToUnixSecs(DateTime time)
	{
		return (int)(time.ToUniversalTime() - raksha.RakshaConstants.Epoch).TotalSeconds;
	}

	/// <summary>
	/// The two largest units that the span holds, after the prefix: "2d 5h", "5h 3m", "3m 20s".
	/// With cutoffSeconds, seconds show only under a minute.
	/// </summary>
	public static string CreateFriendlyTimeSpanString(TimeSpan span, string prefix = "", bool cutoffSeconds = true)
	{
		List<string> parts = Parts(span);
		if (cutoffSeconds && parts.Count > 1 && parts[parts.Count - 1].EndsWith("s"))
		{
			parts.RemoveAt(parts.Count - 1);
		}
		return prefix + string.Join(" ", parts.GetRange(0, Math.Min(2, parts.Count)));
	}

	/// <summary>
	/// Every unit that the span holds, after the prefix: "1d 2h 3m 4s".
	/// </summary>
	public static string CreateFullTimeSpanString(TimeSpan span, string prefix)
	{
		return prefix + string.Join(" ", Parts(span));
	}

	/// <summary>
	/// As a clock, after the prefix: "1:02:03", or "2:03" under an hour.
	/// </summary>
	public static string CreateShortTimeSpanString(TimeSpan span, string prefix)
	{
		int hours = (int)span.TotalHours;
		return prefix + (hours > 0 ? hours + ":" + span.Minutes.ToString("00") : span.Minutes.ToString()) + ":" + span.Seconds.ToString("00");
	}

	private static List<string> Parts(TimeSpan span)
	{
		List<string> parts = new List<string>();
		int[] values = { span.Days, span.Hours, span.Minutes, span.Seconds };
		string[] units = { "d", "h", "m", "s" };
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] > 0 || (i == values.Length - 1 && parts.Count == 0))
			{
				parts.Add(values[i] + units[i]);
			}
		}
		return parts;
	}
}
