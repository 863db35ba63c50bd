/*
 * Fans each log call out to every target in a static array, which holds one ConsoleLogger until
 * Init replaces it. Destroy tears the targets down and leaves an empty array, after which calls do
 * nothing until Init runs again. Error calls without a code derive one from their text.
 */
using System;

public static class Logger
{
	public static bool Initialised { get; private set; }

	public static void Init(params Loggable[] loggers_) {
		// A null array leaves the current targets and Initialised as they were; targets that get
		// replaced are not destroyed.
		if(loggers_ != null) {	
			Initialised = true;
			loggers = loggers_;
			foreach(Loggable logger in loggers) {
				logger.Init();
			}
		}
	}
	
	public static void Destroy() {
		Initialised = false;
		if(loggers != null) {
			foreach(Loggable logger in loggers) {
				logger.Destroy();
			}
		}
		// An empty array rather than null, so the dispatch loops find zero targets.
		loggers = new Loggable[0];
	}

	public static Loggable[] Loggers {
		get {
			return loggers;
		}
	}

    private static Loggable[] loggers = new Loggable[] { new ConsoleLogger() };

    public static void Log(params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].Log(objects);
		}
    }
	
	public static void Debug (params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].Debug(objects);
		}
    }
	
	public static void Warn (params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].Warn(objects);
		}
    }
	
	public static void Info (params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].Info(objects);
		}
    }
	
	/// <summary>
	/// Error calls without a code pass the hash of their text as the code.
	/// </summary>
	public static void Error(params object[] objects) {
		// A first argument of type int selects the coded overload below instead, as UnityLogger
		// does with SharedErrorCodes.UNITY_ERROR.
		Error(CreateErrorHash(GetStringOf(objects)), objects);
	}
	
	public static void Error(int error, params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].Error(error, objects);
		}
    }
	

	public static void LogCh (string channel, params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].LogCh(channel, objects);
		}
    }
	
	public static void DebugCh (string channel, params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].DebugCh(channel, objects);
		}
    }
	
	public static void InfoCh (string channel, params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].InfoCh(channel, objects);
		}
    }
	
	public static void WarnCh (string channel, params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].WarnCh(channel, objects);
		}
    }
	
	public static void ErrorCh(string channel, params object[] objects) {
		ErrorCh(channel, CreateErrorHash(GetStringOf(objects)), objects);
	}
	
	public static void ErrorCh(string channel, int errorCode, params object[] objects) {
		for(int i = 0, len = loggers.Length; i < len; i++) {
        	loggers[i].ErrorCh(channel, errorCode, objects);
		}
    }
	
	public static string GetStringOf (object[] objects) {
		// A single argument gives its ToString, or an empty string for null. Otherwise the
		// arguments are joined with single spaces, so ("a", 3) gives "a 3" and an empty array
		// gives an empty string.
		if(objects.Length == 1) {
			return objects[0] == null ? string.Empty : objects[0].ToString();
        } else {
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			for(int i = 0, len = objects.Length-1; i <= len; i++) {
				str.Append(objects.GetValue(i));
				if(i < len) {
					str.Append(" ");
				}
			}		
			return str.ToString ();
        }
	}
	
	/// <summary>
	/// Codes fall between 900000000 and 999999999. The whole string's hash modulo 100000 fills the
	/// last five digits. For strings longer than ten characters, the hash of the first ten modulo
	/// 1000 fills the three digits above them. Equal text gives an equal code within the same run.
	/// </summary>
	public static int CreateErrorHash(string logString) {
		if(logString == null) {
			return 900000000;
		}
		int logStringFirstTen = 0;
		if(logString.Length > 10) {
			string first = logString.Substring(0, 10);
			logStringFirstTen = Math.Abs(first.GetHashCode()) % 1000;
			logStringFirstTen *= 100000;			
		}
		
		int logStringHash = Math.Abs(logString.GetHashCode()) % 100000;
		return 900000000 + logStringHash + logStringFirstTen;		
	}
}
