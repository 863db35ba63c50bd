/*
 * Writes each log call as one line to the process console: Log, Debug and Info go to standard
 * output, Warn and Error to standard error. Every line starts with the time from getLog, and the
 * channel variants put the upper-cased channel and a tab in front of that.
 */
using System;
using UnityEngine;

public class ConsoleLogger : Loggable
{
    public ConsoleLogger () {
    }

	public void Init() {}
	public void Destroy() {}
	
	public void Log(params  object[] objects) {
        Console.WriteLine(getLog(objects));
    }
	
	public void Debug(params  object[] objects) {
        Console.WriteLine(getLog(objects));
    }
	
	public void Warn(params  object[] objects) {		
        Console.Error.WriteLine(getLog(objects));
    }
	
	public void Info(params  object[] objects) {
        Console.WriteLine(getLog(objects));
    }
	
	/// <summary>
	/// The error code is not written; only the time and the text reach the line.
	/// </summary>
	public void Error(int errorCode, params  object[] objects) {
        Console.Error.WriteLine(getLog(objects));
    }
	
	public void LogCh(string channel, params  object[] objects) {
        Console.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
    }

	public void DebugCh(string channel, params  object[] objects) {
        Console.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
    }
	
	public void InfoCh(string channel, params  object[] objects) {
        Console.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
    }
	
	public void WarnCh(string channel, params  object[] objects) {      
        Console.Error.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
    }
	
	public void ErrorCh(string channel, int errorCode, params  object[] objects) {
        Console.Error.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
    }

    public void FatalCh(string channel, int errorCode, params object[] objects)
    {
        Console.Error.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));        
    }
	
	/// <summary>
	/// The time is 24-hour with an unpadded hour, so LogCh("net", "up", 3) at 09:05:07 prints
	/// "NET:\t9:05:07 up 3".
	/// </summary>
	public String getLog(params object[] objects)
    {
        return DateTime.Now.ToString("H:mm:ss") + " " + Logger.GetStringOf(objects);
    }
}
