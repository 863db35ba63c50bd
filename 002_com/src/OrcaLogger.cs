/*
 * Routes Unity's own log messages into Logger by log level, then passes them on to an optional
 * callback. ListenForUnityLogs removes the handler before adding it, so repeat calls keep a single
 * subscription, and each call replaces the previous callback.
 */
using System;
using UnityEngine;


public static class OrcaLogger
{
    /// <summary>
    /// DebugToLogger clears this while it writes to the Unity console, so its output is not logged
    /// a second time.
    /// </summary>
    public static bool UnityLogsToLogger;

	public static void ListenForUnityLogs ( Application.LogCallback logCallback = null )
	{
		Application.logMessageReceived -= HandleUnityLog;
		Application.logMessageReceived += HandleUnityLog;
	    unityLogCallback = logCallback;
	}

	private static Application.LogCallback unityLogCallback;

	static OrcaLogger()
	{
		UnityLogsToLogger = true;
	}

	private static void HandleUnityLog ( string logString, string stackTrace, LogType type )
	{
	    if ( UnityLogsToLogger )
	    {
	        string fullLog = CreateUnityLogString( logString, stackTrace, type );
	        int hash = Logger.CreateErrorHash( fullLog );
	        // Errors and exceptions go through Logger.Error with a hash of the full text as their
	        // code.
	        if ( type == LogType.Error || type == LogType.Exception )
	        {
	            Logger.Error( hash, fullLog );
	        }
	        else if ( type == LogType.Warning )
	        {
	            Logger.Warn( fullLog );
	        }
	        else
	        {
	            Logger.Info( fullLog );
	        }
	    }

	    if ( unityLogCallback != null )
	    {
	        unityLogCallback( logString, stackTrace, type );
	    }
	}

    public static string CreateUnityLogString(string logString, string stackTrace, LogType type)
    {
        // Asserts return the message alone; every other type gets a newline and the stack trace
        // appended.
        if (type == LogType.Assert )
        {
            return logString;
        }

        return logString + "\n" + stackTrace;
    }
}
