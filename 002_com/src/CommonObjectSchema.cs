using System.Collections.Generic;

/// <summary>
/// The catalogue of analytics events that ObjectSchemaMapper shapes events by. This part holds the
/// session and performance events; a game's schema adds its own events in InitSchema, which runs
/// once, when the schema is built.
/// </summary>
public abstract class CommonObjectSchema
{
	protected readonly List<ObjectSchemaMapper.EventSchema> EventSchemas = new List<ObjectSchemaMapper.EventSchema>();

	protected CommonObjectSchema()
	{
		InitSchema();
	}

	public ObjectSchemaMapper.EventSchema Find(string eventId)
	{
		return EventSchemas.Find(e => e.EventId == eventId);
	}

	protected virtual void InitSchema()
	{
		EventSchemas.Add(new ObjectSchemaMapper.EventSchema("session.start", OrcaAnalyticParams.Common.Schema));
		EventSchemas.Add(new ObjectSchemaMapper.EventSchema("session.end", OrcaAnalyticParams.Common.Schema,
			new ObjectSchemaMapper.EventSchema.ObjectSchema("session", new string[] { Analytics.SessionLength })));
		EventSchemas.Add(new ObjectSchemaMapper.EventSchema("performance", OrcaAnalyticParams.Common.Schema,
			new ObjectSchemaMapper.EventSchema.ObjectSchema("attributes", PerformanceAnalytics.Fields)));
		EventSchemas.Add(new ObjectSchemaMapper.EventSchema("performance_fps_buckets", OrcaAnalyticParams.Common.Schema));
	}
}
