/*
 * Passes every call to the Unity console as the text joined by Logger.GetStringOf. Warn and WarnCh
 * use LogWarning, Error and ErrorCh use LogError, and the rest use Log. Channels and error codes
 * never reach the output.
 */
using UnityEngine;

public class LoggerToUnity : Loggable
{
    public LoggerToUnity () {
    }

	public void Init() {}
	public void Destroy() {}

	public void Log(params  object[] objects) {
        UnityEngine.Debug.Log(Logger.GetStringOf(objects));
    }
	
	public void Debug(params  object[] objects) {
        UnityEngine.Debug.Log(Logger.GetStringOf(objects));
    }
	
	public void Warn(params  object[] objects) {
        UnityEngine.Debug.LogWarning(Logger.GetStringOf(objects));
    }
	
	public void Info(params  object[] objects) {
        UnityEngine.Debug.Log(Logger.GetStringOf(objects));
    }
	
	/// <summary>
	/// LogError is used for both coded and uncoded errors, so codes from Logger.CreateErrorHash are
	/// lost at this target.
	/// </summary>
	public void Error(int errorCode, params  object[] objects) {
        UnityEngine.Debug.LogError(Logger.GetStringOf(objects));
    }
	
	public void LogCh(string channel, params  object[] objects) {
        UnityEngine.Debug.Log(Logger.GetStringOf(objects));
    }

	public void DebugCh(string channel, params  object[] objects) {
        UnityEngine.Debug.Log(Logger.GetStringOf(objects));
    }
	
	public void InfoCh(string channel, params  object[] objects) {
        UnityEngine.Debug.Log(Logger.GetStringOf(objects));
    }
	
	public void WarnCh(string channel, params  object[] objects) {
        UnityEngine.Debug.LogWarning(Logger.GetStringOf(objects));
    }
	
	public void ErrorCh(string channel, int errorCode, params  object[] objects) {
        UnityEngine.Debug.LogError(Logger.GetStringOf(objects));
    }
}
