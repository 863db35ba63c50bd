using System.Collections.Generic;

/// <summary>
/// Shapes a flat analytics event into the objects its schema names. A flat key is
/// "section:field"; the event keeps each key that its schema lists, as field of the object of that
/// section, and drops the others. For example "attributes:race_id" becomes attributes.race_id.
/// </summary>
public class ObjectSchemaMapper
{
	private readonly CommonObjectSchema schema;

	public ObjectSchemaMapper(CommonObjectSchema schema)
	{
		this.schema = schema;
	}

	/// <summary>
	/// Returns null for an event that the schema does not know.
	/// </summary>
	public Dictionary<string, object> Map(string eventId, Dictionary<string, object> parameters)
	{
		EventSchema eventSchema = schema.Find(eventId);
		if (eventSchema == null)
		{
			return null;
		}

		Dictionary<string, object> mapped = new Dictionary<string, object>();
		foreach (EventSchema.ObjectSchema objectSchema in eventSchema.Objects)
		{
			object section;
			if (!mapped.TryGetValue(objectSchema.Name, out section))
			{
				section = new Dictionary<string, object>();
				mapped[objectSchema.Name] = section;
			}
			foreach (string key in objectSchema.Fields)
			{
				object value;
				if (parameters.TryGetValue(key, out value))
				{
					((Dictionary<string, object>)section)[key.Substring(key.IndexOf(':') + 1)] = value;
				}
			}
		}
		return mapped;
	}

	/// <summary>
	/// One event: the common objects every event carries, then its own.
	/// </summary>
	public class EventSchema
	{
		public readonly string EventId;
		public readonly List<ObjectSchema> Objects = new List<ObjectSchema>();

		public EventSchema(string eventId, ObjectSchema[] common, params ObjectSchema[] objects)
		{
			EventId = eventId;
			Objects.AddRange(common);
			Objects.AddRange(objects);
		}

		public void Add(string name, params string[] fields)
		{
			Objects.Add(new ObjectSchema(name, fields));
		}

		/// <summary>
		/// A section of an event and the flat keys it takes.
		/// </summary>
		public class ObjectSchema
		{
			public readonly string Name;
			public readonly string[] Fields;

			public ObjectSchema(string name, string[] fields)
			{
				Name = name;
				Fields = fields;
			}
		}
	}
}
