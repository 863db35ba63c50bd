using System;
using System.Diagnostics;

/// <summary>
/// Sets the serverity of the console message
/// </summary>
public enum ConsoleLevel
{
    Debug,
    Info,
    Warn,
    Error,
    Fatal
};

/// <summary>
/// Defines the contents of the log message 
/// </summary>
public interface IConsoleLog
{
    /// <summary>
    /// Timestamp of the log message
    /// </summary>
    DateTime GetTime();
    
    /// <summary>
    /// Severity of the log message
    /// </summary>
    ConsoleLevel GetLevel();
    
    /// <summary>
    /// Channel of the log message
    /// </summary>
    string GetChannel();

    /// <summary>
    /// Log message
    /// </summary>
    string GetMessage();
    
    /// <summary>
    /// Stack trace attached to the log message
    /// </summary>
	StackTrace GetStackTrace();
}
