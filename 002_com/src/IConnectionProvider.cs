using System;

/// <summary>
/// The result is reported through loginCallback.
/// </summary>
public interface IConnectionProvider
{   
    // Starts the connection and possible login operation
    void Connect( LoginConfig loginConfig, Action<LoginResult> loginCallback );
}
