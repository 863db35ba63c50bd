using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Save ignores the persistence limit.
/// </summary>
public interface IEventPersistance
{  
    // Force save events, overriding persistance limit.
    void Save( params System.Collections.Generic.IEnumerable<string>[] events );

    // Load failed dispatch events to be send again.
    ICollection<string> Load();
}
