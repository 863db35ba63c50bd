/*
 * Sends a race result: race type, difficulty, map node, arena, event and race ids, two reward
 * suppression flags and a RaceResultTO list. Keys run from 2 to 10 with no key 1. ReadKey and
 * Write follow key order, not field order. Write leaves off each field equal to its declared
 * default, so a missing key leaves the initializer value.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SaveRaceResultReq : ProtoItem
	{
		[DefaultValue(RaceType.NA)] public RaceType raceType;
		[DefaultValue(DailyChallengeDifficulty.Easy)] public DailyChallengeDifficulty difficulty;
		[DefaultValue(0L)] public uint mapNodeId;
		[DefaultValue(false)] public bool suppressSoftCurrencyReward;
		[DefaultValue(false)] public bool suppressHonorReward;
		[DefaultValue("")] public string arena = string.Empty;
		/// <summary>
		/// Initialized empty, so a missing key 3 leaves an empty array rather than null.
		/// </summary>
		public RaceResultTO[] results = new RaceResultTO[0];
		[DefaultValue("")] public string eventId = string.Empty;
		[DefaultValue("")] public string raceId = string.Empty;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 2:
				arena = _input.ReadString();
				break;
			case 3:
				results = (RaceResultTO[]) _input.ReadObjects (typeof(RaceResultTO));
				break;
			case 4:
				// Enum fields travel as uint and are cast back. A number with no named member
				// still casts without error.
				raceType = (RaceType) _input.ReadUint();
				break;
			case 5:
				eventId = _input.ReadString();
				break;
			case 6:
				difficulty = (DailyChallengeDifficulty) _input.ReadUint();
				break;
			case 7:
				raceId = _input.ReadString();
				break;
			case 8:
				mapNodeId = _input.ReadUint();
				break;
			case 9:
				suppressSoftCurrencyReward = _input.ReadBool();
				break;
			case 10:
				suppressHonorReward = _input.ReadBool();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(arena)) {
				_output.Write (2, arena);
			}
			if (results != null) {
				_output.Write (3, results);
			}
			// NA and Easy are the values left off; any other value is sent as its uint.
			if (raceType != RaceType.NA) {
				_output.Write (4, (uint) raceType);
			}
			if (!string.IsNullOrEmpty(eventId)) {
				_output.Write (5, eventId);
			}
			if (difficulty != DailyChallengeDifficulty.Easy) {
				_output.Write (6, (uint) difficulty);
			}
			if (!string.IsNullOrEmpty(raceId)) {
				_output.Write (7, raceId);
			}
			if (mapNodeId != 0) {
				_output.Write (8, mapNodeId);
			}
			// The flags are sent only when true, so a false value adds no field.
			if (suppressSoftCurrencyReward) {
				_output.Write (9, suppressSoftCurrencyReward);
			}
			if (suppressHonorReward) {
				_output.Write (10, suppressHonorReward);
			}
		}
	}
}
