/*
 * Only Debug and DebugCh produce output, sending the joined arguments to the Unity console; every
 * other call is dropped.
 */
using System;
using UnityEngine;

public class DebugToUnityLog : Loggable
{
    public DebugToUnityLog () {
    }

	public void Init() {}
	public void Destroy() {}
	public void Log(params  object[] objects) {}
    public void Debug(params  object[] objects) { DebugCh(null, objects); }
	public void Warn(params  object[] objects) {}
	public void Info(params  object[] objects) {}
	public void Error(int errorCode, params  object[] objects) {}
	public void LogCh(string channel, params  object[] objects) {}

    public void DebugCh(string channel, params  object[] objects) {
        UnityEngine.Object obj;
        if (objects.Length > 0) {
            // A trailing UnityEngine.Object becomes the context object of the console entry, and
            // it still appears in the text as well.
            obj = objects[objects.Length - 1] as UnityEngine.Object;
        } else {
            obj = null;
        }

        // Concatenating with string.Empty turns null arguments into empty strings.
        string str = string.Join(" ", Array.ConvertAll(objects, o => string.Empty + o));
        var wasLoggingToLogger = UnityLogger.UnityLogsToLogger;            
        // Turned off for the call so UnityLogger does not pass this entry back into Logger, then
        // restored to its earlier value.
        UnityLogger.UnityLogsToLogger = false;
        if(obj != null) {            
            UnityEngine.Debug.Log(str, obj);
        } else {
            UnityEngine.Debug.Log(str);
        }
        UnityLogger.UnityLogsToLogger = wasLoggingToLogger;
    }

	public void InfoCh(string channel, params  object[] objects) {}
	public void WarnCh(string channel, params  object[] objects) {}
	public void ErrorCh(string channel, int errorCode, params  object[] objects) {}
}
