/*
 * Records and logs Photon traffic counters like MultiplayerNetworkStats, but only while the
 * PhotonStatsTracking feature flag is on. It also measures time in fractional seconds, reads the
 * player count from PhotonNetwork.room, and guards the work with a catch. Record resets the
 * counters and enables them, and Mark logs then resets, so each report covers the span since the
 * previous Record or Mark. Log also returns a NetworkStats with per-second packet and byte rates.
 * It returns null when the flag is off, the game-level stats are missing, under 0.3 s have
 * elapsed, or an exception is thrown.
 */
using System;
using UnityEngine;

public class NetworkPerformance
{
	public static void Record()
	{
		// When the flag is off, the counters are neither reset nor enabled.
		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PhotonStatsTracking))
		{
			return;
		}
		PhotonNetwork.networkingPeer.TrafficStatsReset();
		PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
		Logger.InfoCh(NetworkPerformance.LogCh, new object[]
		{
			"recording stats"
		});
	}

	public static NetworkStats Mark(string message)
	{
		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PhotonStatsTracking))
		{
			return null;
		}
		// The reset happens even when Log returned null, for example for a span shorter than 0.3
		// s, so that short span is discarded.
		NetworkStats result = NetworkPerformance.Log(message);
		PhotonNetwork.networkingPeer.TrafficStatsReset();
		return result;
	}

	public static NetworkStats Log(string message)
	{
		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PhotonStatsTracking))
		{
			return null;
		}
		try
		{
			TrafficStatsGameLevel trafficStatsGameLevel = PhotonNetwork.networkingPeer.TrafficStatsGameLevel;
			if (trafficStatsGameLevel == null)
			{
				return null;
			}
			// Elapsed time is a float in seconds, for example 1500 ms gives 1.5. Spans under 0.3 s
			// return null without logging anything.
			float num = (float)PhotonNetwork.networkingPeer.TrafficStatsElapsedMs / 1000f;
			if (num < 0.3f)
			{
				return null;
			}
			string text = string.Format("Out|In|Sum:\t{0,4} | {1,4} | {2,4}", trafficStatsGameLevel.TotalOutgoingMessageCount, trafficStatsGameLevel.TotalIncomingMessageCount, trafficStatsGameLevel.TotalMessageCount);
			string arg = string.Format("{0}sec average:", num);
			string text2 = string.Format("Out|In|Sum:\t{0,4} | {1,4} | {2,4}", (float)trafficStatsGameLevel.TotalOutgoingMessageCount / num, (float)trafficStatsGameLevel.TotalIncomingMessageCount / num, (float)trafficStatsGameLevel.TotalMessageCount / num);
			string text3 = string.Empty;
			string text4 = string.Empty;
			text3 = "Incoming: " + PhotonNetwork.networkingPeer.TrafficStatsIncoming.ToString();
			text4 = "Outgoing: " + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.ToString();
			string str = (PhotonNetwork.room != null) ? PhotonNetwork.room.playerCount.ToString() : "-";
			string text5 = string.Empty;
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
			Logger.InfoCh(NetworkPerformance.LogCh, new object[]
			{
				message,
				"\n",
				str2
			});
			Logger.InfoCh(NetworkPerformance.LogCh, new object[]
			{
				"Type\tOutgoing count\tIncoming Count\tElapsed secs\tIn Bytes\tOut Bytes\tIn Packets\tIn Packet Counts\tOut Packets\tOut Packet Counts\tRTT\tRTT Variance\tResends\tPlayers\tIsMaster\tSendRate"
			});
			// The 16 values line up in order with the 16 header columns logged just above. The In
			// Packets and Out Packets columns hold byte totals.
			Logger.InfoCh(NetworkPerformance.LogCh, new object[]
			{
				message + "\t" + trafficStatsGameLevel.TotalOutgoingMessageCount + "\t" + trafficStatsGameLevel.TotalIncomingMessageCount + "\t" + num + "\t" + trafficStatsGameLevel.TotalIncomingByteCount + "\t" + trafficStatsGameLevel.TotalOutgoingByteCount + "\t" + PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketBytes + "\t" + PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketCount + "\t" + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketBytes + "\t" + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketCount + "\t" + PhotonNetwork.networkingPeer.RoundTripTime + "\t" + PhotonNetwork.networkingPeer.RoundTripTimeVariance + "\t" + PhotonNetwork.networkingPeer.ResentReliableCommands + "\t" + str + "\t" + PhotonNetwork.isMasterClient + "\t" + PhotonNetwork.sendRateOnSerialize
			});
			// Rates use the peer-level packet counts and bytes, not the game-level message counts
			// logged above. For example, 120 incoming packets over 1.5 s gives 80 per second.
			// Round-trip values are copied without scaling.
			return new NetworkStats
			{
				packets_in_ps = (float)PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketCount / num,
				packets_out_ps = (float)PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketCount / num,
				bytes_in_ps = (float)PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketBytes / num,
				bytes_out_ps = (float)PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketBytes / num,
				rtt = PhotonNetwork.networkingPeer.RoundTripTime,
				rtt_variance = PhotonNetwork.networkingPeer.RoundTripTimeVariance
			};
		}
		catch (Exception exc)
		{
			// Any failure while reading the counters is logged as a warning, and null is returned
			// below.
			Logger.WarnCh(NetworkPerformance.LogCh, new object[]
			{
				"Failed to capture network stats",
				exc
			});
		}
		return null;
	}

	public static string LogCh = "Network";
}
