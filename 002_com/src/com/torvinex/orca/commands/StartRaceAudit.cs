/*
 * Records a race start: race type, event id, difficulty, start time, race id and map node under
 * keys 1 to 6. ReadKey and Write follow key order, which differs from the order the fields are
 * declared in.
 */
using System;
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class StartRaceAudit : ProtoItem
	{
		public RaceType raceType;
		[DefaultValue(DailyChallengeDifficulty.Easy)] public DailyChallengeDifficulty difficulty;
		public long startTimeMsecs;
		/// <summary>
		/// Converts startTimeMsecs, counted from RakshaConstants.Epoch, to a DateTime. The setter
		/// drops fractional milliseconds.
		/// </summary>
		public DateTime startTime { get { return RakshaConstants.Epoch.AddMilliseconds(startTimeMsecs); } set { startTimeMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }
		[DefaultValue(0L)] public uint mapNodeId;
		[DefaultValue("")] public string eventId = string.Empty;
		public string raceId = string.Empty;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				// Read back through uint to match the cast in Write.
				raceType = (RaceType) _input.ReadUint();
				break;
			case 2:
				eventId = _input.ReadString();
				break;
			case 3:
				difficulty = (DailyChallengeDifficulty) _input.ReadUint();
				break;
			case 4:
				startTimeMsecs = _input.ReadLong();
				break;
			case 5:
				raceId = _input.ReadString();
				break;
			case 6:
				mapNodeId = _input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// raceType, startTimeMsecs and raceId are always written. eventId, difficulty and
			// mapNodeId are left off when they are empty, Easy or zero.
			_output.Write (1, (uint) raceType);
			if (!string.IsNullOrEmpty(eventId)) {
				_output.Write (2, eventId);
			}
			if (difficulty != DailyChallengeDifficulty.Easy) {
				_output.Write (3, (uint) difficulty);
			}
			_output.Write (4, startTimeMsecs);
			_output.Write (5, raceId);
			if (mapNodeId != 0) {
				_output.Write (6, mapNodeId);
			}
		}
	}
}
