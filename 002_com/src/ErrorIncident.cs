/// <summary>
/// The kind of an incident that carries no code.
/// </summary>
public enum ErrorType
{
    Permanent
}

/// <summary>
/// An error to log and to show the player. A critical incident restarts the app and is shown
/// after the restart; another is shown at once.
/// </summary>
public class ErrorIncident
{
    public int ErrorCode;
    public ErrorType Type;
    /// <summary>
    /// What the player is told; null when the incident has no friendly text.
    /// </summary>
    public string Message;
    /// <summary>
    /// What goes to the log beside the code and message.
    /// </summary>
    public string Details;
    public string FriendlyButtonText;
    public bool IsCritical = true;
    public bool LogAsError = true;

    public ErrorIncident(int errorCode, string message, string details = null)
    {
        ErrorCode = errorCode;
        Message = message;
        Details = details;
    }

    public ErrorIncident(ErrorType type, string message)
    {
        Type = type;
        Message = message;
    }

    public override string ToString()
    {
        return "Error " + ErrorCode + ": " + Message + (Details != null ? " (" + Details + ")" : string.Empty);
    }
}
