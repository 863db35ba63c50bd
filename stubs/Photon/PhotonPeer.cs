// Stand-in for the ExitGames.Client.Photon client library (Photon3Unity3D): PhotonPeer with its
// traffic statistics, Hashtable, SupportClass, the custom-type delegates and two enums. Nothing
// goes over a wire: round trips, resends and packets are zero; the statistics count the
// operations this client sends and the responses it gets. TrafficStats and TrafficStatsGameLevel
// are in the global namespace because the game names them without importing ExitGames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; TryGetValue(key, out value); return value; }
            set { base[key] = value; }
        }

        /// <summary>Takes the string keys of the other table; a null value removes its key.</summary>
        internal void Merge(Hashtable other)
        {
            if (other == null) {
                return;
            }
            foreach (var pair in other) {
                if (pair.Key is string && pair.Value == null) {
                    Remove(pair.Key);
                }
                else if (pair.Key is string) {
                    base[pair.Key] = pair.Value;
                }
            }
        }
    }

    public static class SupportClass
    {
        public static int GetTickCount() { return Environment.TickCount; }
    }

    public class PhotonPeer
    {
        private bool trafficStatsEnabled;
        private float trafficStatsStart;
        private int lastReceive;

        public DebugLevel DebugOut = DebugLevel.ERROR;
        public int DisconnectTimeout = 10000;

        public int RoundTripTime { get { return 0; } }
        public int RoundTripTimeVariance { get { return 0; } }
        public int ResentReliableCommands { get { return 0; } }

        public TrafficStatsGameLevel TrafficStatsGameLevel { get; private set; } = new TrafficStatsGameLevel();
        public TrafficStats TrafficStatsIncoming { get; } = new TrafficStats();
        public TrafficStats TrafficStatsOutgoing { get; } = new TrafficStats();

        public bool TrafficStatsEnabled
        {
            get { return trafficStatsEnabled; }
            set {
                if (value && !trafficStatsEnabled) {
                    trafficStatsStart = Time.realtimeSinceStartup;
                }
                trafficStatsEnabled = value;
            }
        }

        /// <summary>Milliseconds of frame time since the statistics were enabled or reset.</summary>
        public long TrafficStatsElapsedMs { get { return trafficStatsEnabled ? (long) ((Time.realtimeSinceStartup - trafficStatsStart) * 1000f) : 0L; } }

        public void TrafficStatsReset()
        {
            TrafficStatsGameLevel = new TrafficStatsGameLevel();
            trafficStatsStart = Time.realtimeSinceStartup;
        }

        /// <summary>The in-process server answers at once: while connected, the last receive is now.</summary>
        public int TimestampOfLastSocketReceive
        {
            get {
                if (PhotonNetwork.connected) {
                    lastReceive = SupportClass.GetTickCount();
                }
                return lastReceive;
            }
        }

        /// <summary>Nothing is serialized in-process, so the methods are not kept.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor) { return true; }

        internal void Count(bool incoming)
        {
            if (!trafficStatsEnabled) {
                return;
            }
            if (incoming) {
                TrafficStatsGameLevel.TotalIncomingMessageCount++;
            }
            else {
                TrafficStatsGameLevel.TotalOutgoingMessageCount++;
            }
        }
    }
}

public class TrafficStats
{
    public int TotalPacketBytes { get; }
    public int TotalPacketCount { get; }

    public override string ToString() { return string.Format("TotalPacketBytes: {0} TotalPacketCount: {1}", TotalPacketBytes, TotalPacketCount); }
}

public class TrafficStatsGameLevel
{
    public int TotalOutgoingMessageCount { get; internal set; }
    public int TotalIncomingMessageCount { get; internal set; }
    public int TotalMessageCount { get { return TotalOutgoingMessageCount + TotalIncomingMessageCount; } }
    public int TotalOutgoingByteCount { get; }
    public int TotalIncomingByteCount { get; }
    public int LongestDeltaBetweenSending { get; }
    public int LongestDeltaBetweenDispatching { get; }
    public int LongestEventCallback { get; }
    public byte LongestEventCallbackCode { get; }
    public int LongestOpResponseCallback { get; }
    public byte LongestOpResponseCallbackOpCode { get; }
}
