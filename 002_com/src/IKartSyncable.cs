using System;

/// <summary>
/// Receiving data goes through KartSyncReceived, and the outgoing payload is pulled through
/// KartSyncRequested.
/// </summary>
public interface IKartSyncable
{
    /// <summary>
    /// Action triggered when a <see cref="KartSync"/> is received from a remote source.
    /// This could be the server, or a virtual player if playing against ghosts.
    /// </summary>
    Action<KartSync> KartSyncReceived { get; set; }

    /// <summary>
    /// Callback that requests the <see cref="KartSync"/> to send local data to remote destinations.
    /// </summary>
    Func<KartSync> KartSyncRequested { get; set; }
}
