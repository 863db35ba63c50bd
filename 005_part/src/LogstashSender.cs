using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Queues serialized lines and sends them over one TCP connection from a background thread that
/// closes after KeepAliveSeconds idle.
/// </summary>
public class LogstashSender
{
	public uint KeepAliveSeconds;
	public readonly int ServerPort;
	public readonly string ServerHostname;
	private Func<Dictionary<string, object>, string> serialiser;
	
	public LogstashSender(string host, int port, Func<Dictionary<string, object>, string> jsonSerializer, uint keepAliveSeconds = 15)
	{
		ServerHostname = host;
		ServerPort = port;
		serialiser = jsonSerializer;
		KeepAliveSeconds = keepAliveSeconds;		
	}
	
	/// <summary>
	/// Sends a message to the Logstash destination
	/// </summary>
	/// <param name="message">Main text log message</param>
	public void Send(string message, Dictionary<string, object> fields = null)
	{
		// The sender's own log lines come back here through Logger; they are not sent.
		if (inSend) {
			return;
		}
		// Use a dictionary here as it's serialised to JSON to be sent.
		Dictionary<string, object> logObject = new Dictionary<string, object>
		{
			{"@message", message},
		};
		
		if (fields != null) {
			logObject["@fields"] = fields;
		}
		
		var log = serialiser(logObject);
		// The trailing newline delimits each JSON record on the stream.
		var bytes = System.Text.Encoding.UTF8.GetBytes(log + "\n");
		// This goes through Logger, so a LogstashLogger with MinErrorLevel at Debug receives it;
		// inSend drops it there.
		inSend = true;
		try {
			Logger.Log ("Queing " + bytes.Length + " bytes to logstash");
		} finally {
			inSend = false;
		}
		Enqueue(bytes);
		EnsureSendTask();
	}
	
	[ThreadStatic] private static bool inSend;
	private bool hasSendTask;
	void EnsureSendTask()
	{
		// Locking ensures only one send thread is started at a time.
		lock(this) {
			if (!hasSendTask) {
				hasSendTask = true;
				Thread thread = new Thread(SendThread);
				thread.Start();
			}
		}
	}
	
	private void SendThread()
	{
		inSend = true;
		hasSendTask = true;
		var used = 0;
		try
		{
			var client = new TcpClient(ServerHostname, ServerPort);
			using (var networkStream = client.GetStream())
			{
				// Wait for however long determined by keepAliveSeconds at the moment so that the thread doesn't infinitely loop.
				for (uint seconds = 0; seconds <= KeepAliveSeconds; ++seconds)
				{
					for(var enqueued = Dequeue(); enqueued != null; enqueued = Dequeue())
					{
						seconds = 0;
						used++;
						networkStream.Write(enqueued, 0, enqueued.Length);
						Logger.Log("Sent " + enqueued.Length + " bytes to logstash");
						Thread.Sleep(100); // wait between requests
					}
					Thread.Sleep(1000); // wait between keep alive checks
				}
				lock(this) {
					hasSendTask = false;
				}
				client.Close();
			}
		}
		catch (Exception ex)
		{
			lock(this) {
				hasSendTask = false;
			}
			Logger.Warn("Failed to send logstash stream: " + ex);
			return;
		}
		Logger.Log("LogstashSender thread going to terminate after sending " + used + " logs.");
		
	}
	
	private Queue<byte[]> queue = new Queue<byte[]>();
	
	private void Enqueue(byte[] bytes)
	{
		lock(queue) {
			queue.Enqueue(bytes);
		}
	}
	
	/// <summary>
	/// Returns null when the queue is empty, which ends the drain loop.
	/// </summary>
	private byte[] Dequeue()
	{
		byte[] result = null;
		lock(queue) {
			if (queue.Count > 0) {
				result = queue.Dequeue();
			}
		}
		return result;
	}
}
