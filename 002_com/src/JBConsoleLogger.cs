/// <summary>
/// Writes the game's log to the debug console's log store, by level and channel; Log goes in as
/// Debug.
/// </summary>
public class JBConsoleLogger : Loggable
{
	/// <summary>
	/// Empty hooks; the class needs no setup or teardown of its own, but subclasses may override
	/// them.
	/// </summary>
	public virtual void Init() {}
	public virtual void Destroy() {}

	public void Log(params object[] objects) { Add(ConsoleLevel.Debug, null, objects); }
	public void Debug(params object[] objects) { Add(ConsoleLevel.Debug, null, objects); }
	public void Info(params object[] objects) { Add(ConsoleLevel.Info, null, objects); }
	public void Warn(params object[] objects) { Add(ConsoleLevel.Warn, null, objects); }
	public void Error(int errorCode, params object[] objects) { Add(ConsoleLevel.Error, null, objects); }

	/// <summary>
	/// The channel variants use the same levels as the plain methods and pass the given channel
	/// through instead of null.
	/// </summary>
	public void LogCh(string channel, params object[] objects) { Add(ConsoleLevel.Debug, channel, objects); }
	public void DebugCh(string channel, params object[] objects) { Add(ConsoleLevel.Debug, channel, objects); }
	public void InfoCh(string channel, params object[] objects) { Add(ConsoleLevel.Info, channel, objects); }
	public void WarnCh(string channel, params object[] objects) { Add(ConsoleLevel.Warn, channel, objects); }
	public void ErrorCh(string channel, int errorCode, params object[] objects) { Add(ConsoleLevel.Error, channel, objects); }

	/// <summary>
	/// Every method ends here: Logger.GetStringOf turns the objects into one string, which goes to
	/// the shared JBLogger instance with the level and channel.
	/// </summary>
	private static void Add(ConsoleLevel level, string channel, object[] objects)
	{
		JBLogger.instance.Log(level, channel, Logger.GetStringOf(objects));
	}
}
