using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NotifyOfSend is called after each send.
/// </summary>
public interface IEventSendBehaviour
{
    // Defines if protocol should send next batch of events now.
    bool ShouldSend( Queue<string> eventQueue );

    // Notifies send behaviour of send operation, so it can prepare for next send logic.
    void NotifyOfSend();
}
