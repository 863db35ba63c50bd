/*
 * Turns log calls into messages for a LogstashSender, which queues them for a background
 * connection. Each call maps to a ConsoleLevel number and is sent only when that number reaches
 * MinErrorLevel. Standard fields are added under the message before sending: local and UTC client
 * time, an optional error code, and then any extra fields from the populator.
 */
using System;
using System.Collections.Generic;

public class LogstashLogger : Loggable
{
	private LogstashSender logstashSender;
	public static LogstashLogger Instance { get; private set; }
	public uint KeepAliveSeconds {
		get {
			return logstashSender.KeepAliveSeconds;
		}
		set {
			logstashSender.KeepAliveSeconds = value;
		}
	}

	/// <summary>
	/// Runs after the time and error code fields are set, so it can add to them or overwrite them.
	/// </summary>
	public Action<Dictionary<string, object>> ExtraFieldsPopulator;

	/// <summary>
	/// Compared against the level numbers, Debug 0 through Fatal 4. With the default of Fatal, only
	/// Error and ErrorCh send; lowering it to Error also admits Info and WarnCh.
	/// </summary>
	public int MinErrorLevel = (int)ConsoleLevel.Fatal;
	
	public LogstashLogger(string host, int port, Func<Dictionary<string, object>, string> jsonSerializer, Action<Dictionary<string, object>> extraFieldsPopulator = null)
	{
		// Only the first instance created is kept in Instance.
		if (Instance == null) Instance = this;
		
		ExtraFieldsPopulator = extraFieldsPopulator;
		logstashSender = new LogstashSender(host, port, jsonSerializer);
	}
	
	public void Init()
	{
	}
	
	public void Destroy()
	{
	}
	
	public void Log(params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Debug, objects);
	}
	
	public void Debug(params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Info, objects);
	}
	
	public void Warn(params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Warn, objects);
	}
	
	public void Info(params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Error, objects);
	}
	
	public void Error(int errorCode, params object[] objects)
	{
        LastErrorCode = errorCode;
		HandleLog ((int)ConsoleLevel.Fatal, objects, errorCode);
	}
	
	public void LogCh(string channel, params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Debug, objects);
	}
	
	public void DebugCh(string channel, params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Info, objects);
	}
	
	public void InfoCh(string channel, params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Warn, objects);
	}
	
	public void WarnCh(string channel, params object[] objects)
	{
		HandleLog ((int)ConsoleLevel.Error, objects);
	}
	
	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
        // A code equal to the last one sent is skipped, so Logger.ErrorCh called with the same
        // text twice in a row sends once. LastErrorCode is static and shared by all instances, and
        // Error also sets it without checking.
        if (LastErrorCode == errorCode) return;

        LastErrorCode = errorCode;
		HandleLog ((int)ConsoleLevel.Fatal, objects, errorCode);
	}

    public static int LastErrorCode { get; private set; }
	
	protected virtual void HandleLog(int level, object[] objects, int? errorCode = null)
	{
		if (level >= MinErrorLevel)
		{
			SendWithStandardFields(Logger.GetStringOf(objects), null, errorCode);
		}
	}
	
	public virtual void SendWithStandardFields(string message, Dictionary<string, object> fields = null, int? errorCode = null)
	{
		// A caller's dictionary is filled in place rather than copied.
		if (fields == null) {
			fields = new Dictionary<string, object>();
		}
		PopulateFields(fields, errorCode);
		logstashSender.Send(message, fields);
	}

    protected virtual void AddErrorCode(Dictionary<string, object> fields, int errorCode) {
        fields["errorCode"] = errorCode;
    }
	
	protected virtual void PopulateFields(Dictionary<string, object> fields, int? errorCode = null)
	{
        fields["clientDate"] = DateTime.Now.ToString("O");
        fields["clientUtcDate"] = DateTime.UtcNow.ToString("O");

		if(errorCode != null) {
            AddErrorCode(fields, errorCode.Value);
		}

		if (ExtraFieldsPopulator != null) {
			ExtraFieldsPopulator(fields);
		}
	}
	
	public virtual void SendRaw(string message, Dictionary<string, object> fields = null)
	{
		// Skips the standard fields; with null fields the message goes out without an @fields
		// entry.
		logstashSender.Send(message, fields);
	}
}
