/*
 * Hooks the Unity console so that its entries go to Logger by severity and then to an optional
 * callback.
 */
using System;
using UnityEngine;

public static class UnityLogger {
	public static bool UnityLogsToLogger = true;
	static UnityEngine.Application.LogCallback unityLogCallback;
	
	public static  void ListenForUnityLogs(Application.LogCallback logCallback = null) {
		// Removing first keeps repeated calls from registering the handler twice; each call
		// replaces the callback, and null clears it.
		Application.logMessageReceived -= HandleUnityLog;
		Application.logMessageReceived += HandleUnityLog;
	    unityLogCallback = logCallback;
	}
	
	private static void HandleUnityLog (string logString, string stackTrace, UnityEngine.LogType type) {
		if(UnityLogsToLogger) {
			var str = CreateUnityLogString(logString, stackTrace, type);			
			if(type == UnityEngine.LogType.Error || type == UnityEngine.LogType.Exception) {
				Logger.Error(SharedErrorCodes.UNITY_ERROR, str);
			} else if(type == UnityEngine.LogType.Warning) {
				Logger.Warn(str);
			} else {
				// Plain logs and asserts land here.
				Logger.Info(str); // don't use Log, otherwise it's spammy in filebeat
			}
		}
		// The callback runs even when forwarding to Logger is off.
		if(unityLogCallback != null) {
			unityLogCallback(logString, stackTrace, type);
		}
	}	

	public static string CreateUnityLogString (string logString, string stackTrace, UnityEngine.LogType type) {
		if(type == UnityEngine.LogType.Log) {
			return logString;
		} else {
			// Every type except Log keeps the stack trace after a newline.
			return logString + "\n" + stackTrace;
		}
	}
}
