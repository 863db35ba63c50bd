/*
 * Contract for turning an event name and its parameters into a dictionary.
 */
using System.Collections.Generic;

public interface AnalyticsMapper {
    Dictionary<string, object> MapEvents(string eventName, Dictionary<string, object> parameters);
}
