/*
 * Logs Photon traffic counters for a measured interval. Record resets the counters and turns
 * collection on, and Mark logs and then resets them, so each Mark reports only the span since the
 * previous Record or Mark. Log writes a readable multi-line summary first, then a tab-separated
 * header and a matching data row for pasting into a table. The player count comes from
 * Session.Instance.Multiplayer.Room.
 */
using System;
using UnityEngine;

public class MultiplayerNetworkStats
{
	public static void Record()
	{
		PhotonNetwork.networkingPeer.TrafficStatsReset();
		PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
	}

	public static void Mark(string message)
	{
		MultiplayerNetworkStats.Log(message);
		PhotonNetwork.networkingPeer.TrafficStatsReset();
	}

	public static void Log(string message)
	{
		Logger.InfoCh(MultiplayerNetworkStats.LogCh, new object[]
		{
			"Message queue running",
			PhotonNetwork.isMessageQueueRunning
		});
		TrafficStatsGameLevel trafficStatsGameLevel = PhotonNetwork.networkingPeer.TrafficStatsGameLevel;
		// Elapsed time is taken in whole seconds by integer division and raised to 1 when it would
		// be 0, which avoids dividing by zero. For example, 2500 ms gives 2 and 400 ms gives 1.
		// The averages below are also integer divisions: 25 messages over 2 s log as 12.
		long num = PhotonNetwork.networkingPeer.TrafficStatsElapsedMs / 1000L;
		if (num == 0L)
		{
			num = 1L;
		}
		long num2 = 0L;
		long num3 = 0L;
		MultiplayerRoom room = Session.Instance.Multiplayer.Room;
		string text = string.Format("Out|In|Sum:\t{0,4} | {1,4} | {2,4}", trafficStatsGameLevel.TotalOutgoingMessageCount, trafficStatsGameLevel.TotalIncomingMessageCount, trafficStatsGameLevel.TotalMessageCount);
		string arg = string.Format("{0}sec average:", num);
		string text2 = string.Format("Out|In|Sum:\t{0,4} | {1,4} | {2,4}", trafficStatsGameLevel.TotalOutgoingMessageCount / num, trafficStatsGameLevel.TotalIncomingMessageCount / num, trafficStatsGameLevel.TotalMessageCount / num);
		string text3 = string.Empty;
		string text4 = string.Empty;
		text3 = "Incoming: " + PhotonNetwork.networkingPeer.TrafficStatsIncoming.ToString();
		text4 = "Outgoing: " + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.ToString();
		// Shows "-" when there is no room.
		string str = (room != null) ? room.PlayerCount.ToString() : "-";
		string text5 = string.Empty;
		// The format string uses placeholders {6}, {7} and {8} (round-trip time, its variance and
		// resent commands) first, although they sit last in the argument array.
		text5 = string.Format("\tping: {6}[+/-{7}]ms resent:{8}\n\tmax ms between\n\tsend: {0,4} dispatch: {1,4}\n\tlongest dispatch for:\n\tev({3}):{2,3}ms op({5}):{4,3}ms", new object[]
		{
			trafficStatsGameLevel.LongestDeltaBetweenSending,
			trafficStatsGameLevel.LongestDeltaBetweenDispatching,
			trafficStatsGameLevel.LongestEventCallback,
			trafficStatsGameLevel.LongestEventCallbackCode,
			trafficStatsGameLevel.LongestOpResponseCallback,
			trafficStatsGameLevel.LongestOpResponseCallbackOpCode,
			PhotonNetwork.networkingPeer.RoundTripTime,
			PhotonNetwork.networkingPeer.RoundTripTimeVariance,
			PhotonNetwork.networkingPeer.ResentReliableCommands
		});
		string str2 = string.Format("\t{0}\n\t{1}\n\t{2}\n\t{3}\n\t{4}\n\t{5}", new object[]
		{
			text,
			arg,
			text2,
			text3,
			text4,
			text5
		});
		Logger.InfoCh(MultiplayerNetworkStats.LogCh, new object[]
		{
			message,
			"\n",
			str2
		});
		Logger.InfoCh(MultiplayerNetworkStats.LogCh, new object[]
		{
			"Type\tOutgoing count\tIncoming Count\tElapsed msecs\tIn Bytes\tOut Bytes\tIn Packets\tIn Packet Counts\tOut Packets\tOut Packet Counts\tRTT\tRTT Variance\tResends\tPlayers\tIsMaster\tRx\tTx\tSendRate"
		});
		// Each tab-separated value here lines up with a column of the header logged just above, in
		// the same order.
		Logger.InfoCh(MultiplayerNetworkStats.LogCh, new object[]
		{
			message + "\t" + trafficStatsGameLevel.TotalOutgoingMessageCount + "\t" + trafficStatsGameLevel.TotalIncomingMessageCount + "\t" + num + "\t" + trafficStatsGameLevel.TotalIncomingByteCount + "\t" + trafficStatsGameLevel.TotalOutgoingByteCount + "\t" + PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketBytes + "\t" + PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketCount + "\t" + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketBytes + "\t" + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketCount + "\t" + PhotonNetwork.networkingPeer.RoundTripTime + "\t" + PhotonNetwork.networkingPeer.RoundTripTimeVariance + "\t" + PhotonNetwork.networkingPeer.ResentReliableCommands + "\t" + str + "\t" + PhotonNetwork.isMasterClient + "\t" + num2 + "\t" + num3 + "\t" + PhotonNetwork.sendRateOnSerialize
		});
	}

	/// <summary>
	/// Log channel name used for every line Log writes.
	/// </summary>
	public static string LogCh = "NetworkStats";
}
