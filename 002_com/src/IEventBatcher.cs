using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Removes the events it returns from the queue.
/// </summary>
public interface IEventBatcher
{
    // Returns list of batched events by dequeuing them from eventQueue
    List<string> DequeueEventBatch( Queue<string> eventQueue );
}
