using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// The debug console's log store: the latest lines, each with its time, level, channel and, while
/// RecordStackTrace is on, the stack it was logged from.
/// </summary>
public class JBLogger
{
	private const int MaxLogs = 1000;

	private class ConsoleLog : IConsoleLog
	{
		public DateTime Time;
		public ConsoleLevel Level;
		public string Channel;
		public string Message;
		public StackTrace Stack;

		public DateTime GetTime() { return Time; }
		public ConsoleLevel GetLevel() { return Level; }
		public string GetChannel() { return Channel; }
		public string GetMessage() { return Message; }
		public StackTrace GetStackTrace() { return Stack; }
	}

	private static JBLogger _instance;

	public static JBLogger instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new JBLogger();
			}
			return _instance;
		}
	}

	public bool RecordStackTrace = true;

	private readonly List<IConsoleLog> logs = new List<IConsoleLog>();

	/// <summary>
	/// Oldest first.
	/// </summary>
	public IEnumerable<IConsoleLog> GetLogs()
	{
		return logs;
	}

	/// <summary>
	/// Past MaxLogs lines the oldest is dropped.
	/// </summary>
	public void Log(ConsoleLevel level, string channel, string message)
	{
		logs.Add(new ConsoleLog { Time = DateTime.Now, Level = level, Channel = channel, Message = message, Stack = RecordStackTrace ? new StackTrace(1, true) : null });
		if (logs.Count > MaxLogs)
		{
			logs.RemoveAt(0);
		}
	}
}
