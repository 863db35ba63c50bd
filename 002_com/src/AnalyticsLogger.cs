using System.Collections.Generic;

/// <summary>
/// Init is called once the backend session exists. LogEvent may be queued, and SendEvents flushes
/// the queue.
/// </summary>
public interface AnalyticsLogger {
    //pass this in when the session is up on the backend
    void Init(AnalyticsLoggerSettings settings);

    //this will not be sent right away to make sure request limits are respected
    void LogEvent (string eventName, Dictionary<string, object> parameters);

    //backend stuff
    void OnLoggedIn (string clide, string appVersion);

    //flush session queue for all services each registered to send all events that are pending
    void SendEvents ();

    //session info such as timestamp to date and available ram
    void StartSession();

    //end a session with supporting information
    void EndSession();

    //Forces flush to disk instead of possibly loosing some data, use sparringly
    void Flush();

    //mainly for debug and external libraries
    string LogChannel { get; }
}
