/*
 * Runs one TCP connection to a gateway, optionally over SSL, and matches replies to requests by
 * header id. Connect starts a background thread that opens the socket and then loops reading
 * framed messages. That thread never changes client state itself; it queues actions, which Poll
 * runs on the caller's thread together with the timeout check. Send frames and registers a call,
 * writing it at once when connected or holding it in the outbox until the connection opens. A
 * generation counter, bumped on every connect and close, makes events from an old connection
 * harmless.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.network.proto;
using raksha;

namespace com.torvinex.network
{
	/// <summary>
	/// Receives the client's log lines; when no logger is set in the configuration, nothing is
	/// logged.
	/// </summary>
	public interface INetworkLoggable
	{
		void LogNetwork(string message);
		void LogNetworkError(string message);
	}

	/// <summary>
	/// Where the gateway is and how long to wait for it. Timeouts are in milliseconds.
	/// </summary>
	public class NetworkConfiguration
	{
		public INetworkLoggable logger;
		public string host;
		public int port;
		public bool useSsl;
		/// <summary>
		/// The defaults are 5 seconds to connect and 10 seconds for a reply when Send gets no
		/// timeout of its own.
		/// </summary>
		public int connectionTimeout = 5000;
		public int responseTimeout = 10000;
	}

	public enum NetworkCallStatus
	{
		CALL_STATUS_PENDING,
		CALL_STATUS_SENT,
		CALL_STATUS_RECEIVED,
		CALL_STATUS_TIMEOUT,
		CALL_STATUS_FAILED
	}

	public enum NetworkErrorType
	{
		/// <summary>
		/// The connection could not be made or was lost.
		/// </summary>
		Disconnected,
		ResponseTimeout,
		BadMessage
	}

	/// <summary>
	/// A request in flight.
	/// </summary>
	public interface INetworkCall
	{
		NetworkCallStatus Status { get; }
	}

	/// <summary>
	/// The call of a mocked command: nothing goes out, and it counts as answered.
	/// </summary>
	public class MockedNetworkCall : INetworkCall
	{
		public NetworkCallStatus Status
		{
			get { return NetworkCallStatus.CALL_STATUS_RECEIVED; }
		}
	}

	/// <summary>
	/// A reply: the gateway header and the service's payload.
	/// </summary>
	public class NetworkResponse
	{
		public ServerClientMessageHeader header;
		public byte[] payload;
	}

	public class NetworkCall : INetworkCall
	{
		public int Id { get; private set; }
		public NetworkCallStatus Status { get; internal set; }
		internal Action<NetworkResponse> callback;
		internal Action<NetworkErrorType> onError;
		internal long deadlineMs;
		/// <summary>
		/// The framed bytes, kept so that a call queued before connecting can be written once the
		/// connection opens.
		/// </summary>
		internal byte[] message;

		internal NetworkCall(int id)
		{
			Id = id;
		}
	}

	/// <summary>
	/// One connection to the gateway. A message is a 4-byte big-endian length and then a 4-byte
	/// big-endian header length, the raksha-encoded header and the payload. Replies are read on a
	/// background thread and handed on, with every event, by Poll on the caller's thread.
	/// </summary>
	public class NetworkClient
	{
		public Action OnConnected;
		public Action OnDisconnected;
		public Action<NetworkErrorType> OnError;

		private readonly NetworkConfiguration config;
		/// <summary>
		/// Calls awaiting a reply, keyed by header id. A second Send with the same id replaces the
		/// first in this map.
		/// </summary>
		private readonly Dictionary<int, NetworkCall> calls = new Dictionary<int, NetworkCall>();
		private readonly List<NetworkCall> outbox = new List<NetworkCall>();
		/// <summary>
		/// The only field the reader thread writes to. Every other field is used from the thread
		/// that calls Poll, Send and Connect.
		/// </summary>
		private readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private TcpClient socket;
		private Stream stream;
		/// <summary>
		/// Tags each connection attempt; Opened, Received and ConnectionLost drop events whose tag
		/// no longer matches.
		/// </summary>
		private int generation;

		public bool Connected { get; private set; }
		private bool connecting;

		public NetworkClient(NetworkConfiguration config)
		{
			this.config = config;
		}

		public int PendingCalls
		{
			get { return calls.Count; }
		}

		public void Connect()
		{
			if (Connected || connecting)
			{
				return;
			}
			connecting = true;
			int gen = ++generation;
			Log("connecting to " + config.host + ":" + config.port);
			// A thread of its own, as it blocks on the socket for the connection's life.
			new Thread(() => Open(gen)) { IsBackground = true }.Start();
		}

		private void Open(int gen)
		{
			var tcp = new TcpClient();
			try
			{
				// Closing the socket when the time is up makes the connect throw.
				using (new Timer(_ => tcp.Close(), null, config.connectionTimeout, Timeout.Infinite))
				{
					tcp.Connect(config.host, config.port);
				}
				Stream s = tcp.GetStream();
				if (config.useSsl)
				{
					var ssl = new SslStream(s);
					ssl.AuthenticateAsClient(config.host);
					s = ssl;
				}
				// The socket and stream are handed over through the queue, so they become the
				// client's only when Poll runs Opened.
				events.Enqueue(() => Opened(gen, tcp, s));
				while (true)
				{
					byte[] header, payload;
					if (!ReadMessage(s, out header, out payload))
					{
						break;
					}
					events.Enqueue(() => Received(gen, header, payload));
				}
				events.Enqueue(() => ConnectionLost(gen, NetworkErrorType.Disconnected));
			}
			catch (Exception e)
			{
				tcp.Close();
				events.Enqueue(() => LogError(e.Message));
				events.Enqueue(() => ConnectionLost(gen, NetworkErrorType.Disconnected));
			}
		}

		private void Opened(int gen, TcpClient tcp, Stream s)
		{
			// A connect that finished after a Disconnect, or after a newer attempt began, is
			// closed and ignored.
			if (gen != generation)
			{
				tcp.Close();
				return;
			}
			socket = tcp;
			stream = s;
			connecting = false;
			Connected = true;
			Log("connected");
			if (OnConnected != null)
			{
				OnConnected();
			}
			foreach (var call in outbox)
			{
				Write(call);
			}
			outbox.Clear();
		}

		public NetworkCall Send(ClientServerMessageHeader header, byte[] payload, Action<NetworkResponse> callback, int timeoutMs, Action<NetworkErrorType> onError)
		{
			var call = new NetworkCall(header.id);
			call.callback = callback;
			call.onError = onError;
			// For example, with the stopwatch at 1200 ms and timeoutMs 0, the deadline is 1200 +
			// 10000 = 11200 ms under the default settings.
			call.deadlineMs = clock.ElapsedMilliseconds + (timeoutMs > 0 ? timeoutMs : config.responseTimeout);
			call.message = Frame(header, payload);
			// Registered before any write, so the call is in the map whether it goes out now or
			// waits in the outbox.
			calls[call.Id] = call;
			if (Connected)
			{
				Write(call);
			}
			else
			{
				outbox.Add(call);
				Connect();
			}
			return call;
		}

		private void Write(NetworkCall call)
		{
			try
			{
				stream.Write(call.message, 0, call.message.Length);
				stream.Flush();
				call.Status = NetworkCallStatus.CALL_STATUS_SENT;
			}
			catch (Exception e)
			{
				LogError(e.Message);
				// A failed write drops the whole connection and fails every pending call, this one
				// included.
				ConnectionLost(generation, NetworkErrorType.Disconnected);
			}
		}

		private void Received(int gen, byte[] headerBytes, byte[] payload)
		{
			if (gen != generation)
			{
				return;
			}
			ServerClientMessageHeader header;
			try
			{
				header = ProtoInput.FromBytes<ServerClientMessageHeader>(headerBytes);
			}
			catch (Exception e)
			{
				LogError("bad reply: " + e.Message);
				Raise(NetworkErrorType.BadMessage);
				return;
			}
			NetworkCall call;
			// A reply whose call has already timed out or failed ends up here and is dropped.
			if (!calls.TryGetValue(header.id, out call))
			{
				LogError("reply to no call: " + header.id);
				return;
			}
			// Removed before the callback runs, so a callback that sends again with the same id
			// starts a fresh call.
			calls.Remove(header.id);
			call.Status = NetworkCallStatus.CALL_STATUS_RECEIVED;
			if (call.callback != null)
			{
				call.callback(new NetworkResponse { header = header, payload = payload });
			}
		}

		/// <summary>
		/// Hands on what the reader thread received and fails the calls past their deadline.
		/// </summary>
		public void Poll()
		{
			Action next;
			// Queued events run first, so a reply that arrived in time completes its call before
			// the deadline check below.
			while (events.TryDequeue(out next))
			{
				next();
			}
			long now = clock.ElapsedMilliseconds;
			// Late calls are collected first because the dictionary cannot be changed while it is
			// being enumerated.
			var late = new List<NetworkCall>();
			foreach (var call in calls.Values)
			{
				if (call.deadlineMs < now)
				{
					late.Add(call);
				}
			}
			foreach (var call in late)
			{
				calls.Remove(call.Id);
				outbox.Remove(call);
				LogError("call " + call.Id + " timed out");
				Fail(call, NetworkCallStatus.CALL_STATUS_TIMEOUT, NetworkErrorType.ResponseTimeout);
			}
		}

		public void Disconnect()
		{
			// OnDisconnected fires only if there was a connection or an attempt to end. OnError is
			// not raised here.
			bool wasOpen = Connected || connecting;
			Close();
			FailAll(NetworkErrorType.Disconnected);
			if (wasOpen && OnDisconnected != null)
			{
				OnDisconnected();
			}
		}

		private void ConnectionLost(int gen, NetworkErrorType error)
		{
			if (gen != generation)
			{
				return;
			}
			// Unlike Disconnect, this raises OnError once and fires OnDisconnected even when no
			// connection had opened.
			Close();
			Raise(error);
			FailAll(error);
			if (OnDisconnected != null)
			{
				OnDisconnected();
			}
		}

		private void Close()
		{
			// Bumping the generation turns the reader thread's remaining events, including its own
			// ConnectionLost, into no-ops.
			generation++;
			Connected = false;
			connecting = false;
			if (socket != null)
			{
				socket.Close();
				socket = null;
				stream = null;
			}
		}

		private void FailAll(NetworkErrorType error)
		{
			// Copied and cleared first, so calls sent from inside an onError handler are not
			// failed along with this batch.
			var failed = new List<NetworkCall>(calls.Values);
			calls.Clear();
			outbox.Clear();
			foreach (var call in failed)
			{
				Fail(call, NetworkCallStatus.CALL_STATUS_FAILED, error);
			}
		}

		private void Fail(NetworkCall call, NetworkCallStatus status, NetworkErrorType error)
		{
			call.Status = status;
			if (call.onError != null)
			{
				call.onError(error);
			}
			// Only timeouts raise OnError per call; a lost connection raises it once, in
			// ConnectionLost.
			if (status == NetworkCallStatus.CALL_STATUS_TIMEOUT)
			{
				Raise(error);
			}
		}

		private void Raise(NetworkErrorType error)
		{
			if (OnError != null)
			{
				OnError(error);
			}
		}

		private void Log(string message)
		{
			if (config.logger != null)
			{
				config.logger.LogNetwork(message);
			}
		}

		private void LogError(string message)
		{
			if (config.logger != null)
			{
				config.logger.LogNetworkError(message);
			}
		}

		/// <summary>
		/// The layout is the total length of what follows, then the header length, the header and
		/// the payload. For example, a 10-byte header and a 20-byte payload give 38 bytes,
		/// beginning with 34 and then 10. A null payload is sent as empty.
		/// </summary>
		public static byte[] Frame(ProtoItem header, byte[] payload)
		{
			byte[] head = header.ToBytes();
			payload = payload ?? new byte[0];
			var frame = new byte[8 + head.Length + payload.Length];
			PutInt(frame, 0, 4 + head.Length + payload.Length);
			PutInt(frame, 4, head.Length);
			Buffer.BlockCopy(head, 0, frame, 8, head.Length);
			Buffer.BlockCopy(payload, 0, frame, 8 + head.Length, payload.Length);
			return frame;
		}

		/// <summary>
		/// Reads one message; false when the stream ends between messages.
		/// </summary>
		public static bool ReadMessage(Stream stream, out byte[] header, out byte[] payload)
		{
			header = payload = null;
			var size = new byte[4];
			if (!ReadFully(stream, size, true))
			{
				return false;
			}
			// The first int counts the header-length field, the header and the payload, so the
			// body holds all three.
			var body = new byte[GetInt(size, 0)];
			ReadFully(stream, body, false);
			int headLength = GetInt(body, 0);
			header = new byte[headLength];
			payload = new byte[body.Length - 4 - headLength];
			Buffer.BlockCopy(body, 4, header, 0, headLength);
			Buffer.BlockCopy(body, 4 + headLength, payload, 0, payload.Length);
			return true;
		}

		/// <summary>
		/// Loops because Read may return fewer bytes than asked for. endAllowed lets an end before
		/// the first byte count as a clean close; an end anywhere else throws.
		/// </summary>
		private static bool ReadFully(Stream stream, byte[] buffer, bool endAllowed)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
				{
					if (read == 0 && endAllowed)
					{
						return false;
					}
					throw new EndOfStreamException();
				}
				read += n;
			}
			return true;
		}

		private static void PutInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static int GetInt(byte[] buffer, int offset)
		{
			return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
		}
	}
}
