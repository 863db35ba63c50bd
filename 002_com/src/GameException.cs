/*
 * An exception that carries an integer error code and optional debug text beside its message. The
 * constructors without a code leave ErrorCode at 0.
 */
using System;

public class GameException : Exception
{
    public GameException()
        : base()
    {
    }

    public GameException(int errorCode)
        : base()
    {
        this.ErrorCode = errorCode;
    }

    public GameException(int errorCode, string msg, string debugMsg = null)
        : base(msg)
    {
        this.ErrorCode = errorCode;
        this.DebugMessage = debugMsg;
    }

    public int ErrorCode;
    public string DebugMessage;

}
