// Most callers name ServerTime without its namespace (global files and com.torvinex.rpc alike),
// MainMenu names it in full: this alias lets both find the one class.
global using ServerTime = com.torvinex.orca.ServerTime;

using System;

namespace com.torvinex.orca
{
	/// <summary>
	/// The server's clock as the client sees it: the local clock moved by the offset of the last
	/// server time received. Times are UTC.
	/// </summary>
	public static class ServerTime
	{
		private static long offsetMs;

		private static long LocalNowMs
		{
			get { return DateUtils.DateTimeToUnixMs(DateTime.UtcNow); }
		}

		public static long NowMs
		{
			get { return LocalNowMs + offsetMs; }
		}

		public static DateTime Now
		{
			get { return DateUtils.UnixMsToDateTime(NowMs); }
		}

		/// <summary>
		/// Takes the server's time, in milliseconds since the epoch, as now.
		/// </summary>
		public static void Sync(long serverNowMs)
		{
			offsetMs = serverNowMs - LocalNowMs;
		}
	}
}
