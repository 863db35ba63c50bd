/*
 * Declares the calls every log target must take; Logger holds an array of these and passes each
 * call, with its arguments unchanged, to every target in turn.
 */
using Debug = System.Diagnostics.Debug;

public interface Loggable
{				
	void Init();
    void Destroy();
    
	void Log(params object[] objects);
	void Debug(params object[] objects);
	void Info(params object[] objects);
	void Warn(params object[] objects);
	void Error(int errorCode, params object[] objects);
	
	void LogCh(string channel, params object[] objects);
	void DebugCh(string channel, params object[] objects);
	void InfoCh(string channel, params object[] objects);
	void WarnCh(string channel, params object[] objects);
	void ErrorCh(string channel, int errorCode, params object[] objects);
}
