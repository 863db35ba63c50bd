/*
 * Contract for sending a batch of event strings and reporting back through a bool and a string
 * callback.
 */
using System;
using System.Collections.Generic;

public interface IEventDispatcher
{   
    // Send events.
    void Send( List<string> events, Action<bool,string> callback );
}
