/*
 * Builds the Orca analytics schema list. After the common base entries, one EventSchema is added
 * per game event. Each schema pairs an event ID with the common parameter schema and with
 * ObjectSchema entries that name a section and the parameter keys taken from it. Race, party,
 * tutorial, reward, economy, app, purchase, video and user-property events each come from a
 * separate private method called by InitSchema. The last two steps do not add schemas: they find
 * existing ones by literal ID ("performance", "performance_fps_buckets", "session.start",
 * "session.end") and extend them with race and player fields.
 */
using System;

public class OrcaObjectSchema : CommonObjectSchema
{
	/// <summary>
	/// base.InitSchema runs first so its entries are in EventSchemas before anything is appended.
	/// The AddCustom calls come last because they change schemas found by ID instead of creating
	/// them, so those entries must already exist when they run.
	/// </summary>
	protected override void InitSchema()
	{
		base.InitSchema();
		InitRaceSchema();
		InitPartySchema();
		InitTutorialSchema();
		InitRewardSchema();
		InitEconomySchema();
		InitAppSchema();
		InitIapSchema();
		InitVideoSchema();
		InitUserPropSchema();
		AddCustomPerfEvents();
		AddCustomSessionEvents();
	}

	/// <summary>
	/// Lobby and button events carry only Player.ArenaOnly. Later race events add race-info,
	/// race-end, economy or performance sections.
	/// </summary>
	private void InitRaceSchema()
	{
		ObjectSchemaMapper.EventSchema eventSchema_CommonRaceActions =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.HitButton,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.ArenaOnly)
			);
		EventSchemas.Add(eventSchema_CommonRaceActions);

		ObjectSchemaMapper.EventSchema eventSchema_EnterLobby =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.EnterLobby,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.ArenaOnly)
			);
		EventSchemas.Add(eventSchema_EnterLobby);

		ObjectSchemaMapper.EventSchema eventSchema_StartLine =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.StartLine,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.ArenaOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.RaceInfoOnly)
			);
		EventSchemas.Add(eventSchema_StartLine);

		// Race end combines player stats, race-end fields and, under the literal section
		// "attributes", every Performance parameter.
		ObjectSchemaMapper.EventSchema eventSchema_End =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.End,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.StatsOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.RaceEndOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema("attributes", OrcaAnalyticParams.Performance.All)
			);
		EventSchemas.Add(eventSchema_End);

		ObjectSchemaMapper.EventSchema eventSchema_Result =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.Result,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.RaceResultOnly)
			);
		EventSchemas.Add(eventSchema_Result);

		// Collect, Deploy and PlayerHit use identical sections. RaceId and RaceNode are two
		// separate single-key Race entries, followed by the race-collect economy fields. Editing
		// one of these three schemas leaves the other two unchanged.
		ObjectSchemaMapper.EventSchema eventSchema_Collect =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.Collect,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string[] { OrcaAnalyticParams.Race.RaceId }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string[] { OrcaAnalyticParams.Race.RaceNode }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Economy, OrcaAnalyticParams.Economy.RaceCollectOnly)
			);
		EventSchemas.Add(eventSchema_Collect);

		ObjectSchemaMapper.EventSchema eventSchema_Deploy =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.Deploy,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string[] { OrcaAnalyticParams.Race.RaceId }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string[] { OrcaAnalyticParams.Race.RaceNode }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Economy, OrcaAnalyticParams.Economy.RaceCollectOnly)
			);
		EventSchemas.Add(eventSchema_Deploy);

		ObjectSchemaMapper.EventSchema eventSchema_PlayerHit =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.PlayerHit,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string[] { OrcaAnalyticParams.Race.RaceId }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string[] { OrcaAnalyticParams.Race.RaceNode }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Economy, OrcaAnalyticParams.Economy.RaceCollectOnly)
			);
		EventSchemas.Add(eventSchema_PlayerHit);

		// TrackNodeTime takes the literal key "attributes:average_fps" under the Race section
		// before the track-node fields. Because it is a literal and not an OrcaAnalyticParams
		// constant, renaming a constant will not update it.
		ObjectSchemaMapper.EventSchema eventSchema_TrackNodeTime =
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Race.TrackNodeTime,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, new string [] { "attributes:average_fps" }),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.TrackNodeOnly)
			);
		EventSchemas.Add(eventSchema_TrackNodeTime);
	}

	/// <summary>
	/// Create, Join and Exit log the same fields: arena-level player data plus race award fields.
	/// </summary>
	private void InitPartySchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Party.Create,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.ArenaOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.AwardOnly)
			)
		);

		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Party.Join,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.ArenaOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.AwardOnly)
			)
		);

		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Party.Exit,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.ArenaOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.AwardOnly)
			)
		);
	}

	/// <summary>
	/// Tutorial progress joins race award fields with every Tutorial parameter.
	/// </summary>
	private void InitTutorialSchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Tutorial.Progress,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.AwardOnly),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(OrcaAnalyticSections.Tutorial, OrcaAnalyticParams.Tutorial.All)
			)
		);
	}

	/// <summary>
	/// Reward receipt carries only the common schema and the Economy.RewardOnly key set.
	/// </summary>
	private void InitRewardSchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Reward.Receive,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Economy,
					OrcaAnalyticParams.Economy.RewardOnly
				)
			)
		);
	}

	/// <summary>
	/// Buy pairs the Player.BalanceExceptHonor key set with Economy.AllButTransactionIDAndSource.
	/// </summary>
	private void InitEconomySchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Economy.Buy,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Player,
					OrcaAnalyticParams.Player.BalanceExceptHonor
				),
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Economy,
					OrcaAnalyticParams.Economy.AllButTransactionIDAndSource
				)
			)
		);
	}

	/// <summary>
	/// Start and Complete share the full Video parameter set, so both report the same keys.
	/// </summary>
	private void InitVideoSchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Video.Start,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Video,
					OrcaAnalyticParams.Video.All
				)
			)
		);

		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.Video.Complete,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Video,
					OrcaAnalyticParams.Video.All
				)
			)
		);
	}

	private void InitUserPropSchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.UserProperties.Props,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.UserProps,
					OrcaAnalyticParams.UserProperties.All
				)
			)
		);
	}

	/// <summary>
	/// Error and View both carry every App parameter in the Application section.
	/// </summary>
	private void InitAppSchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.App.Error,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Application,
					OrcaAnalyticParams.App.All
				)
			)
		);

		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
				OrcaAnalyticEvents.App.View,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.Application,
					OrcaAnalyticParams.App.All
				)
			)
		);
	}

	/// <summary>
	/// Attempt and Success use identical IAP sections.
	/// </summary>
	private void InitIapSchema()
	{
		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
			OrcaAnalyticEvents.InAppPurchase.Attempt,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.IAP,
					OrcaAnalyticParams.IAP.All
				)
			)
		);

		EventSchemas.Add(
			new ObjectSchemaMapper.EventSchema(
			OrcaAnalyticEvents.InAppPurchase.Success,
				OrcaAnalyticParams.Common.Schema,
				new ObjectSchemaMapper.EventSchema.ObjectSchema(
					OrcaAnalyticSections.IAP,
					OrcaAnalyticParams.IAP.All
				)
			)
		);
	}

	/// <summary>
	/// Adds race ID and track type in the Race section to both performance schemas. There is no
	/// null check on the Find results, so a schema with each ID must already be in the list.
	/// </summary>
	private void AddCustomPerfEvents()
	{
		ObjectSchemaMapper.EventSchema perfEventSchemas = EventSchemas.Find(e => e.EventId == "performance");
		perfEventSchemas.Add(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.RaceId, OrcaAnalyticParams.Race.TrackType);

		ObjectSchemaMapper.EventSchema perfFPSBucketEventSchemas = EventSchemas.Find(e => e.EventId == "performance_fps_buckets");
		perfFPSBucketEventSchemas.Add(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.RaceId, OrcaAnalyticParams.Race.TrackType);
	}

	/// <summary>
	/// Session start takes every Player parameter, while session end takes only Player.StatsOnly.
	/// Both also get the Elo and honor race fields. As with the performance schemas, both must
	/// already exist.
	/// </summary>
	private void AddCustomSessionEvents()
	{
		ObjectSchemaMapper.EventSchema sessionStart = EventSchemas.Find(e => e.EventId == "session.start");
		sessionStart.Add(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.All);
		sessionStart.Add(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.EloAndHonorOnly);

		ObjectSchemaMapper.EventSchema sessionEnd = EventSchemas.Find(e => e.EventId == "session.end");
		sessionEnd.Add(OrcaAnalyticSections.Player, OrcaAnalyticParams.Player.StatsOnly);
		sessionEnd.Add(OrcaAnalyticSections.Race, OrcaAnalyticParams.Race.EloAndHonorOnly);
	}
}
