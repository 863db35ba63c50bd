/*
 * Sets up logging for the app. Init registers a console logger and a Logstash logger with Logger,
 * then hooks Unity logs through OrcaLogger with an extra handler that turns Unity errors into
 * coded errors or error incidents. StartConsole brings up the in-game debug console hidden; while
 * the console is visible, touch controls are off and a UI transition lock is held.
 * OrcaLogstashLogger adds device, profile and config fields to each record, and DebugToLogger
 * writes only debug calls to the Unity console.
 */
using UnityEngine;
using RequestData = System.Collections.Generic.Dictionary<string, System.Object>;

using System.Collections.Generic;


using com.torvinex.orca.config;
using com.torvinex.unityui;
using System;
public class OrcaLogging
{
	public static LogstashLogger LogstashLogger	{ get; private set; }

	private static SAUITransitionLock transitionLock;

	public static void Init()
	{
		// The Logstash logger is stored in the static property in the same expression that passes
		// it to Logger.
		Logger.Init(

			new OrcaJBConsoleLogger(),
			LogstashLogger = new OrcaLogstashLogger()
		);
		OrcaLogger.ListenForUnityLogs(ExtraUnityLogHandler);
	}

	public static void StartConsole()
	{
		// Returns early once a console exists, so repeat calls do not register menus or the
		// visibility handler again.
		if (JBConsole.instance)
			return;

		JBConsole.Start(true);
		JBConsole.instance.menuItemWidth = 100;
		JBConsole.instance.Visible = false;
		JBLogger.instance.RecordStackTrace = false;
		if (!Application.isEditor)
		{
			JBPasswordEntry.RegisterHashedToConsole("<DEBUG_PASSWORD_HASH>", "<DEBUG_PASSWORD>");
		}

		JBConsole.instance.OnVisiblityChanged += HandleOnVisiblityChanged;

		JBCVisibleOnPress.RegisterToConsole();
		var jbce = JBCEmail.RegisterToConsole("orca+log@mail.example", "Insert Bug Name Here");
		jbce.Inverted = true;

		new DebugConsoleMenus();
		new DebugKeyBindings();
	}


	/// <summary>
	/// On show, touch controls are disabled and a lock is taken only if none is held; on hide,
	/// controls return and the lock is released and cleared, so each show pairs with at most one
	/// release.
	/// </summary>
	static void HandleOnVisiblityChanged()
	{
		if ( JBConsole.instance.Visible )
		{
			if ( RootUI.Instance )
			{
				RootUI.Instance.TouchControlsEnabled = false;
			}

			if ( transitionLock == null )
			{
				transitionLock = RootUI.Instance.Transitions.Show( "quick" );
			}
		}
		else
		{
			if ( RootUI.Exists )
			{
				RootUI.Instance.TouchControlsEnabled = true;
			}
			if ( transitionLock != null )
			{
				transitionLock.Release();
				transitionLock = null;
			}
		}
	}

	/// <summary>
	/// Puts the device header above the body, separated by a newline.
	/// </summary>
	static string PostFormatter(string body)
	{
		var deviceInfo = GetDeviceHeaderInfo();
		body = deviceInfo + "\n" + body;

		return body;
	}

	/// <summary>
	/// Builds a header with one line per field, ending in asterisks; if any lookup throws, the
	/// lines gathered so far are kept and a failure line is added.
	/// </summary>
	static string GetDeviceHeaderInfo()
	{
		var info = string.Empty;
		try
		{
			info += "Device Type: " + SystemInfo.deviceType + "\n";
			info += "Device Name: " + SystemInfo.deviceName + "\n";
			info += "Device OS: " + SystemInfo.operatingSystem + "\n";

			// The profile line appears only when a profile is loaded.
			if( Session.Instance.Profile != null )
			{
				info += "Clide: " + Session.Instance.Profile.Clide + "\n";
			}
			info += "Environment: " + EnvironmentPrefs.environment + "\n";

			info += "App Version: 0.4.0.911\n";
			info += "CMS Version: " + Config.Shared.version + "\n";
			info += "Lang Version: " + Config.LangConfig.version + "\n";
			info += "*****";
		}
		catch (Exception)
		{
			info += "FAILED TO GET DEVICE INFO.\n";
		}

		return info;
	}

    /// <summary>
    /// Runs after OrcaLogger has already passed the message to Logger. Only errors and exceptions
    /// that IsIgnoredError does not match go further. EGL and Fabric messages of type Error are
    /// logged with fixed codes; everything else, exceptions included, is raised as an incident
    /// keyed by the hash of the message and its trace.
    /// </summary>
    static void ExtraUnityLogHandler(string logString, string stackTrace, LogType type)
    {
        if(type == LogType.Error || type == LogType.Exception)
        {
            if(!IsIgnoredError(logString))
            {
                string fullLog = OrcaLogger.CreateUnityLogString(logString, stackTrace, type);
				int errorCode = Logger.CreateErrorHash(fullLog);

				if (type == LogType.Error && IsEglError(logString))
				{
					Logger.Error(ErrorCodes.EGL_Error, "Egl Error: " + logString);
				}
                else if (type == LogType.Error && IsFabricError(logString))
                {
					Logger.Error(ErrorCodes.Audio, logString);
                }
                else
				{
					ErrorIncident inc = new ErrorIncident(errorCode, null, fullLog);

					// Don't log a stack trace with Unity errors as the whole log is the stacktrace
					inc.LogAsError = false;
					App.Instance.Errors.Throw(inc);
				}
            }
        }
    }

    /// <summary>
    /// Touch and seek messages matching these texts are dropped before any error handling.
    /// </summary>
    public static bool IsIgnoredError( string message )
    {
        return 
            message.StartsWith("Stale touch detected") ||
            message.Contains("invalid seek position");
    }

	public static bool IsAppIntegrityError( string message )
	{
		return 
			message.StartsWith("Inflate Error:");
	}

    public static bool IsEglError(string message)
    {
        return
            message.Contains("EGL_BAD_NATIVE_WINDOW") ||
            message.Contains("[EGL]");
    }

    /// <summary>
    /// Matches on the prefix only, so the text appearing later in a message does not count.
    /// </summary>
    public static bool IsFabricError (string message)
    {
        return message.StartsWith("Fabric:");
    }

    public static bool IsWriteError( string message )
    {
        return
            message.StartsWith("IOException") ||
            message.StartsWith("UnauthorizedAccessException") ||
			message.StartsWith("Failed to open file at path");
    }
}

public class OrcaJBConsoleLogger : JBConsoleLogger
{
	public override void Init()
	{
	}
}

/// <summary>
/// A Loggable that ignores every level except debug, which it writes to the Unity console whatever
/// the channel.
/// </summary>
public class DebugToLogger : Loggable
{
	public void Init () {}
	public void Destroy () {}

	public void Log ( params object[] objects ) {}
	public void Debug(params object[] objects)
	{
		DebugCh( null, objects );
	}
	public void Warn ( params object[] objects ) {}
	public void Info ( params object[] objects ) {}
	public void Error ( int errorCode, params object[] objects ) {}

	public void LogCh(string channel, params object[] objects) {}

	public void DebugCh(string channel, params object[] objects) {
		// Headless sessions print nothing.
		if (!Session.IsHeadless)
		{
			// The last UnityEngine.Object among the arguments becomes the log context, so
			// selecting the entry in the editor highlights that object.
			var unityObject = System.Linq.Enumerable.LastOrDefault((IEnumerable<object>)objects, o => o is UnityEngine.Object);
			// Each argument is turned into text by concatenation with an empty string, so null
			// arguments become empty text, and the results are joined with spaces.
			var debugString = string.Join(" ", Array.ConvertAll(objects, o => "" + o));

			// Without this, the Unity log call would come back through OrcaLogger into Logger; the
			// previous value is restored afterwards.
			var oldState = OrcaLogger.UnityLogsToLogger;
			OrcaLogger.UnityLogsToLogger = false;


			if (unityObject != null)
			{
				UnityEngine.Debug.Log(
					debugString,
					(UnityEngine.Object)unityObject
				);
			}
			else
			{
				UnityEngine.Debug.Log(debugString);
			}

			OrcaLogger.UnityLogsToLogger = oldState;
		}
	}

	public void InfoCh(string channel, params object[] objects) {}
	public void WarnCh(string channel, params object[] objects)  {}
	public void ErrorCh(string channel, int errorCode, params object[] objects){}
}

public class OrcaLogstashLogger : LogstashLogger
{
	/// <summary>
	/// Sends to the host and port from AppConfig.Logstash and serializes with JsonFx.
	/// </summary>
	public OrcaLogstashLogger() : base(
		AppConfig.Logstash.host,
		AppConfig.Logstash.port, JsonFx.Json.JsonWriter.Serialize, null
	)
	{
	}

	/// <summary>
	/// Base fields are filled first, then these are added or overwritten; clide is set only when a
	/// profile exists, and the stack trace is captured at the moment of the call.
	/// </summary>
	protected override void PopulateFields(Dictionary<string, object> fields, int? errorCode = null)
	{
		base.PopulateFields(fields, errorCode);
		if (Session.HasProfile)
		{
			fields["clide"] = Session.Instance.Profile.Clide;
		}
		fields["clientVersion"] = "0.4.0.911";

		fields["deviceType"] = SystemInfo.deviceType;
		fields["deviceModel"] = SystemInfo.deviceModel;
		fields["deviceName"] = SystemInfo.deviceName;
		fields["deviceOS"] = SystemInfo.operatingSystem;

		fields["graphicsDeviceName"] = SystemInfo.graphicsDeviceName;
		fields["systemMemorySize"] = SystemInfo.systemMemorySize;
		fields["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;

		fields["screenDpi"] = Screen.dpi;

		fields["gameConfig"] = Config.Shared.version;
		fields["environment"] = EnvironmentPrefs.environment;
		fields["stackTrace"] = StackTraceUtility.ExtractStackTrace();
	}

	protected override void AddErrorCode(Dictionary<string, object> fields, int errorCode)
	{
		// The code is stored as a string rather than a number.
		fields["errorCode"] = errorCode.ToString();
	}
}
