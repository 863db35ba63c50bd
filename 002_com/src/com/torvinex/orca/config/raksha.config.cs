/*
 * Defines config records for AI opponents and groups, AI steering settings, anti-aliasing, app
 * timing, arena rewards and arena requirements, all derived from RakshaItem. Loading calls ReadKey
 * once per numbered field found in the stream, so a key that is absent keeps the field's
 * initializer value. Write emits a field only when it differs from that initializer value; id and
 * aiGroups_id are the exceptions and are written every time. Cross-references are stored as id
 * strings and resolved on demand through GetDb<GameConfig>() lookups, with the result cached in a
 * private field that the matching setter keeps in step with the id.
 */
using System;
using raksha;
using JsonFx.Json;
using UnityEngine;
using System.ComponentModel;

namespace com.torvinex.orca.config {
	public partial class AiAbilityTemplate : RakshaItem {

		public AiAbilityTemplate () { }

		public AiAbilityTemplate (RakshaRoot root) : base(root) { }

		public string id = string.Empty;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float lateralSteeringThreshold;
		[System.ComponentModel.DefaultValue(0)]
		public int obstaclesToConsider;
		[System.ComponentModel.DefaultValue(0)]
		public int findObstaclesNNodesAhead;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float steeringResponsiveness;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float kartBlindSpot;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float weaponFireChance;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float altRouteDecisionAccuracy;

		/// <summary>
		/// Each key number must match the one Write uses for the same field. Keys 2 to 4 have no
		/// case here, so a value stored under them goes to default. Skip consumes the value of an
		/// unrecognised key, which keeps the reader aligned on the next key.
		/// </summary>
		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				id = _input.ReadString();
				break;
			case 5:
				lateralSteeringThreshold = _input.ReadFloat();
				break;
			case 6:
				obstaclesToConsider = _input.ReadInt();
				break;
			case 7:
				findObstaclesNNodesAhead = _input.ReadInt();
				break;
			case 8:
				steeringResponsiveness = _input.ReadFloat();
				break;
			case 9:
				kartBlindSpot = _input.ReadFloat();
				break;
			case 10:
				weaponFireChance = _input.ReadFloat();
				break;
			case 11:
				altRouteDecisionAccuracy = _input.ReadFloat();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		/// <summary>
		/// id is written even when empty. The other fields are written only when non-zero, because
		/// a missing key reads back as the zero the field starts with. For example,
		/// weaponFireChance 0.25 is written under key 10, while 0 writes nothing and still reads
		/// back as 0.
		/// </summary>
		override public void Write(ProtoOutput _output) {
			_output.Write(1u, id);
			if (lateralSteeringThreshold != 0f) { _output.Write(5u, lateralSteeringThreshold); }
			if (obstaclesToConsider != 0) { _output.Write(6u, obstaclesToConsider); }
			if (findObstaclesNNodesAhead != 0) { _output.Write(7u, findObstaclesNNodesAhead); }
			if (steeringResponsiveness != 0f) { _output.Write(8u, steeringResponsiveness); }
			if (kartBlindSpot != 0f) { _output.Write(9u, kartBlindSpot); }
			if (weaponFireChance != 0f) { _output.Write(10u, weaponFireChance); }
			if (altRouteDecisionAccuracy != 0f) { _output.Write(11u, altRouteDecisionAccuracy); }
		}


	}
	public partial class AiGroupMember : RakshaItem {

		public AiGroupMember () { }

		public AiGroupMember (RakshaRoot root) : base(root) { }

		[System.ComponentModel.DefaultValue("")]
		public string ability_id = string.Empty;
		[System.ComponentModel.DefaultValue(0)]
		public int eloLowerRange;
		[System.ComponentModel.DefaultValue(0)]
		public int eloUpperRange;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float preferredElementChance;

		/// <summary>
		/// Cache for the ability property. It is only meaningful while it matches ability_id.
		/// </summary>
		AiAbilityTemplate _ability;
		[JsonIgnore]
		public AiAbilityTemplate ability {
			// The getter re-runs GetAiAbilityById only when _IsPropertyDirty returns true for the
			// cached template and the current ability_id. Otherwise the cached object is returned
			// without a lookup.
			get {
				if (_IsPropertyDirty(_ability, ability_id)) { _ability = GetDb<GameConfig>().GetAiAbilityById(ability_id); }
				return _ability;
			}
			// Assigning null clears ability_id to an empty string instead of null, so the Write
			// check and later lookups see an empty id.
			set {
				ability_id = value == null ? string.Empty : value.id;
				_ability = value;
			}
		}

		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				eloLowerRange = _input.ReadInt();
				break;
			case 2:
				eloUpperRange = _input.ReadInt();
				break;
			case 3:
				preferredElementChance = _input.ReadFloat();
				break;
			case 4:
				ability_id = _input.ReadString();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		override public void Write(ProtoOutput _output) {
			if (eloLowerRange != 0) { _output.Write(1u, eloLowerRange); }
			if (eloUpperRange != 0) { _output.Write(2u, eloUpperRange); }
			if (preferredElementChance != 0f) { _output.Write(3u, preferredElementChance); }
			// Both a null and an empty ability_id are omitted, so either one reads back as the
			// empty-string initializer.
			if (!String.IsNullOrEmpty(ability_id)) { _output.Write(4u, ability_id); }
		}


	}
	public partial class AiGroupTemplate : RakshaItem {

		public AiGroupTemplate () { }

		public AiGroupTemplate (RakshaRoot root) : base(root) { }

		public string id = string.Empty;
		[System.ComponentModel.DefaultValue("")]
		public string Arena_id = string.Empty;
		/// <summary>
		/// The five member slots p1 to p5 are fixed fields rather than a list. A slot that is
		/// absent from the stream stays null.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public AiGroupMember p1;
		[System.ComponentModel.DefaultValue(null)]
		public AiGroupMember p2;
		[System.ComponentModel.DefaultValue(null)]
		public AiGroupMember p3;
		[System.ComponentModel.DefaultValue(null)]
		public AiGroupMember p4;
		[System.ComponentModel.DefaultValue(null)]
		public AiGroupMember p5;

		ArenaTemplate _Arena;
		[JsonIgnore]
		public ArenaTemplate Arena {
			get {
				// Resolves Arena_id through GetArenaDatabaseById and refreshes the cache only when
				// _IsPropertyDirty returns true for the cached arena and the id.
				if (_IsPropertyDirty(_Arena, Arena_id)) { _Arena = GetDb<GameConfig>().GetArenaDatabaseById(Arena_id); }
				return _Arena;
			}
			set {
				Arena_id = value == null ? string.Empty : value.id;
				_Arena = value;
			}
		}

		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				id = _input.ReadString();
				break;
			case 25:
				Arena_id = _input.ReadString();
				break;
			case 26:
				// The `as` cast yields null rather than throwing if ReadObject returns something
				// other than an AiGroupMember, so the slot ends up empty.
				p1 = _input.ReadObject(typeof(AiGroupMember)) as AiGroupMember;
				break;
			case 27:
				p2 = _input.ReadObject(typeof(AiGroupMember)) as AiGroupMember;
				break;
			case 28:
				p3 = _input.ReadObject(typeof(AiGroupMember)) as AiGroupMember;
				break;
			case 29:
				p4 = _input.ReadObject(typeof(AiGroupMember)) as AiGroupMember;
				break;
			case 30:
				p5 = _input.ReadObject(typeof(AiGroupMember)) as AiGroupMember;
				break;
			default:
				_input.Skip();
				return;
			}
		}

		override public void Write(ProtoOutput _output) {
			_output.Write(1u, id);
			if (!String.IsNullOrEmpty(Arena_id)) { _output.Write(25u, Arena_id); }
			// Null slots are skipped. On reload they keep their null default, so which slots were
			// filled survives a write and read.
			if (p1 != null) { _output.Write(26u, p1, true); }
			if (p2 != null) { _output.Write(27u, p2, true); }
			if (p3 != null) { _output.Write(28u, p3, true); }
			if (p4 != null) { _output.Write(29u, p4, true); }
			if (p5 != null) { _output.Write(30u, p5, true); }
		}


	}
	public partial class AiOpponentTemplate : RakshaItem {

		public AiOpponentTemplate () { }

		public AiOpponentTemplate (RakshaRoot root) : base(root) { }

		public string id = string.Empty;
		[System.ComponentModel.DefaultValue("")]
		public string Arena_id = string.Empty;
		[System.ComponentModel.DefaultValue(0)]
		public int elo;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float speed;
		[System.ComponentModel.DefaultValue(0)]
		public int speedWater;
		[System.ComponentModel.DefaultValue(0)]
		public int speedAir;
		[System.ComponentModel.DefaultValue(0)]
		public int speedDirt;
		[System.ComponentModel.DefaultValue(0)]
		public int speedLightning;
		/// <summary>
		/// Starts as an empty array rather than null, which gives Write and GetAiGroupList an array
		/// to work with even when key 9 never appears.
		/// </summary>
		public string[] aiGroups_id = new string[0];

		ArenaTemplate _Arena;
		[JsonIgnore]
		public ArenaTemplate Arena {
			get {
				if (_IsPropertyDirty(_Arena, Arena_id)) { _Arena = GetDb<GameConfig>().GetArenaDatabaseById(Arena_id); }
				return _Arena;
			}
			set {
				Arena_id = value == null ? string.Empty : value.id;
				_Arena = value;
			}
		}
		/// <summary>
		/// Cache for aiGroups. It is filled only while null.
		/// </summary>
		AiGroupTemplate[] _aiGroups;
		[JsonIgnore]
		public AiGroupTemplate[] aiGroups {
			// The lookup runs once, on the first get after the cache is null. Assigning
			// aiGroups_id directly afterwards leaves the cached array unchanged, so change the
			// list through the aiGroups setter to keep ids and objects together.
			get {
				if (_aiGroups == null) { _aiGroups = GetDb<GameConfig>().GetAiGroupList(aiGroups_id); }
				return _aiGroups;
			}
			set {
				// _GetListIds projects each template to its id, keeping the id array in the same
				// order as the template array.
				aiGroups_id = _GetListIds(value, (o) => o.id);
				_aiGroups = value;
			}
		}

		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				id = _input.ReadString();
				break;
			case 2:
				Arena_id = _input.ReadString();
				break;
			case 3:
				elo = _input.ReadInt();
				break;
			case 4:
				speed = _input.ReadFloat();
				break;
			case 5:
				speedWater = _input.ReadInt();
				break;
			case 6:
				speedAir = _input.ReadInt();
				break;
			case 7:
				speedDirt = _input.ReadInt();
				break;
			case 8:
				speedLightning = _input.ReadInt();
				break;
			case 9:
				// The whole id array is replaced by the one read, not appended to.
				aiGroups_id = _input.ReadStrings();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		override public void Write(ProtoOutput _output) {
			_output.Write(1u, id);
			if (!String.IsNullOrEmpty(Arena_id)) { _output.Write(2u, Arena_id); }
			if (elo != 0) { _output.Write(3u, elo); }
			if (speed != 0f) { _output.Write(4u, speed); }
			if (speedWater != 0) { _output.Write(5u, speedWater); }
			if (speedAir != 0) { _output.Write(6u, speedAir); }
			if (speedDirt != 0) { _output.Write(7u, speedDirt); }
			if (speedLightning != 0) { _output.Write(8u, speedLightning); }
			// The id array is written without a check, so an empty array is still emitted under
			// key 9.
			_output.Write(9u, aiGroups_id);
		}


	}
	public partial class AiSettings : RakshaItem {

		public AiSettings () { }

		public AiSettings (RakshaRoot root) : base(root) { }

		/// <summary>
		/// Every AiSettings field starts at a non-zero default, and Write compares each one against
		/// the same literal. Changing a default therefore means changing the initializer, the
		/// DefaultValue attribute and the literal in Write together. If only the initializer
		/// changes, a value equal to the old default is omitted by Write and reads back as the new
		/// one.
		/// </summary>
		[System.ComponentModel.DefaultValue((float)15f)]
		public float avoidLookBehind = 15f;
		[System.ComponentModel.DefaultValue((float)30f)]
		public float avoidLookAhead = 30f;
		[System.ComponentModel.DefaultValue((float)2f)]
		public float avoidKartWidth = 2f;
		[System.ComponentModel.DefaultValue((float)1f)]
		public float avoidKartHalfLength = 1f;
		[System.ComponentModel.DefaultValue((float)5f)]
		public float steeringLookAhead = 5f;
		[System.ComponentModel.DefaultValue((float)0.5f)]
		public float avoidLookAheadBase = 0.5f;
		[System.ComponentModel.DefaultValue((float)6f)]
		public float steeringLookAheadMultiplier = 6f;
		[System.ComponentModel.DefaultValue((float)0.2f)]
		public float steeringLookAheadWeight1 = 0.2f;
		[System.ComponentModel.DefaultValue((float)0.4f)]
		public float steeringLookAheadWeight2 = 0.4f;
		[System.ComponentModel.DefaultValue((float)0.2f)]
		public float steeringLookAheadWeight3 = 0.2f;
		[System.ComponentModel.DefaultValue((float)0.2f)]
		public float steeringLookAheadWeight4 = 0.2f;
		[System.ComponentModel.DefaultValue((float)0.75f)]
		public float steeringNearEdgePercentOfTrack = 0.75f;
		[System.ComponentModel.DefaultValue((float)0.7f)]
		public float ClampToRoadDegree = 0.7f;
		[System.ComponentModel.DefaultValue((float)0.8f)]
		public float SteeringAmount = 0.8f;

		/// <summary>
		/// The key numbers 1 to 14 follow the field order. A key missing from the stream leaves
		/// that field at its initializer default rather than zero.
		/// </summary>
		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				avoidLookBehind = _input.ReadFloat();
				break;
			case 2:
				avoidLookAhead = _input.ReadFloat();
				break;
			case 3:
				avoidKartWidth = _input.ReadFloat();
				break;
			case 4:
				avoidKartHalfLength = _input.ReadFloat();
				break;
			case 5:
				steeringLookAhead = _input.ReadFloat();
				break;
			case 6:
				avoidLookAheadBase = _input.ReadFloat();
				break;
			case 7:
				steeringLookAheadMultiplier = _input.ReadFloat();
				break;
			case 8:
				steeringLookAheadWeight1 = _input.ReadFloat();
				break;
			case 9:
				steeringLookAheadWeight2 = _input.ReadFloat();
				break;
			case 10:
				steeringLookAheadWeight3 = _input.ReadFloat();
				break;
			case 11:
				steeringLookAheadWeight4 = _input.ReadFloat();
				break;
			case 12:
				steeringNearEdgePercentOfTrack = _input.ReadFloat();
				break;
			case 13:
				ClampToRoadDegree = _input.ReadFloat();
				break;
			case 14:
				SteeringAmount = _input.ReadFloat();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		/// <summary>
		/// The comparisons are exact float equality against the defaults. For example,
		/// avoidLookAhead 30 writes nothing and reads back as 30, while 30.01 is written under key
		/// 2.
		/// </summary>
		override public void Write(ProtoOutput _output) {
			if (avoidLookBehind != 15f) { _output.Write(1u, avoidLookBehind); }
			if (avoidLookAhead != 30f) { _output.Write(2u, avoidLookAhead); }
			if (avoidKartWidth != 2f) { _output.Write(3u, avoidKartWidth); }
			if (avoidKartHalfLength != 1f) { _output.Write(4u, avoidKartHalfLength); }
			if (steeringLookAhead != 5f) { _output.Write(5u, steeringLookAhead); }
			if (avoidLookAheadBase != 0.5f) { _output.Write(6u, avoidLookAheadBase); }
			if (steeringLookAheadMultiplier != 6f) { _output.Write(7u, steeringLookAheadMultiplier); }
			if (steeringLookAheadWeight1 != 0.2f) { _output.Write(8u, steeringLookAheadWeight1); }
			if (steeringLookAheadWeight2 != 0.4f) { _output.Write(9u, steeringLookAheadWeight2); }
			if (steeringLookAheadWeight3 != 0.2f) { _output.Write(10u, steeringLookAheadWeight3); }
			if (steeringLookAheadWeight4 != 0.2f) { _output.Write(11u, steeringLookAheadWeight4); }
			if (steeringNearEdgePercentOfTrack != 0.75f) { _output.Write(12u, steeringNearEdgePercentOfTrack); }
			if (ClampToRoadDegree != 0.7f) { _output.Write(13u, ClampToRoadDegree); }
			if (SteeringAmount != 0.8f) { _output.Write(14u, SteeringAmount); }
		}


	}



	public partial class AntiAliasingGraphicsScalingModule : RakshaItem {

		public AntiAliasingGraphicsScalingModule () { }

		public AntiAliasingGraphicsScalingModule (RakshaRoot root) : base(root) { }

		/// <summary>
		/// Off is the default, so an object read without key 2 has anti-aliasing off.
		/// </summary>
		[System.ComponentModel.DefaultValue(AASampleCount.Off)]
		public AASampleCount sampleCount;

		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 2:
				// Casting the uint to the enum does no range check. A number with no matching
				// AASampleCount member is stored as is.
				sampleCount = (AASampleCount)_input.ReadUint();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		override public void Write(ProtoOutput _output) {
			// The enum is written as its underlying number under key 2, and only when it is not
			// Off.
			if (sampleCount != AASampleCount.Off) { _output.Write(2u, (uint)sampleCount); }
		}


	}
	public partial class AppSettings : RakshaItem {

		public AppSettings () { }

		public AppSettings (RakshaRoot root) : base(root) { }

		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float resumeRestartAfterSecs;
		[System.ComponentModel.DefaultValue((float)0.0f)]
		public float resumeRestartAfterSecsForVideoAd;
		/// <summary>
		/// The default is stored in milliseconds: 691200000 ms is 691200 s, or 192 hours, which is
		/// 8 days.
		/// </summary>
		[System.ComponentModel.DefaultValue(691200000L)]
		public long maxTimeOfflineMsecs = 691200000L;
		public TimeSpan maxTimeOffline {
			// One millisecond is 10000 TimeSpan ticks of 100 ns each, so the getter multiplies by
			// 10000 and the setter divides by 10000. The division truncates, so 1.5 ms (15000
			// ticks) is stored as 1 ms.
			get { return new TimeSpan(maxTimeOfflineMsecs * 10000); }
			set { maxTimeOfflineMsecs = value.Ticks / 10000; }
		}

		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				resumeRestartAfterSecs = _input.ReadFloat();
				break;
			case 2:
				resumeRestartAfterSecsForVideoAd = _input.ReadFloat();
				break;
			case 3:
				maxTimeOfflineMsecs = _input.ReadLong();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		override public void Write(ProtoOutput _output) {
			if (resumeRestartAfterSecs != 0f) { _output.Write(1u, resumeRestartAfterSecs); }
			if (resumeRestartAfterSecsForVideoAd != 0f) { _output.Write(2u, resumeRestartAfterSecsForVideoAd); }
			// The int literal is widened to long for the comparison. It must stay equal to the
			// initializer above, or the default value will be written or lost on reload.
			if (maxTimeOfflineMsecs != 691200000) { _output.Write(3u, maxTimeOfflineMsecs); }
		}


	}
	public partial class ArenaRaceRewardTemplate : RakshaItem {

		public ArenaRaceRewardTemplate () { }

		public ArenaRaceRewardTemplate (RakshaRoot root) : base(root) { }

		public string id = string.Empty;
		[System.ComponentModel.DefaultValue(0)]
		public int softCurrency;
		[System.ComponentModel.DefaultValue(0)]
		public int premium;
		[System.ComponentModel.DefaultValue(0)]
		public int xp;
		[System.ComponentModel.DefaultValue(0)]
		public int honor;

		/// <summary>
		/// Reward amounts default to 0 and only id is always present, so a template read without
		/// keys 2 to 5 grants no currency, xp or honor.
		/// </summary>
		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				id = _input.ReadString();
				break;
			case 2:
				softCurrency = _input.ReadInt();
				break;
			case 3:
				premium = _input.ReadInt();
				break;
			case 4:
				xp = _input.ReadInt();
				break;
			case 5:
				honor = _input.ReadInt();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		/// <summary>
		/// The key order matches ReadKey. A zero amount is omitted and reads back as zero.
		/// </summary>
		override public void Write(ProtoOutput _output) {
			_output.Write(1u, id);
			if (softCurrency != 0) { _output.Write(2u, softCurrency); }
			if (premium != 0) { _output.Write(3u, premium); }
			if (xp != 0) { _output.Write(4u, xp); }
			if (honor != 0) { _output.Write(5u, honor); }
		}


	}
	public partial class ArenaRequirement : RakshaItem {

		public ArenaRequirement () { }

		public ArenaRequirement (RakshaRoot root) : base(root) { }

		/// <summary>
		/// Both bounds are optional ids. An empty string means that bound was not set.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		public string minArena_id = string.Empty;
		[System.ComponentModel.DefaultValue("")]
		public string maxArena_id = string.Empty;

		ArenaTemplate _minArena;
		[JsonIgnore]
		public ArenaTemplate minArena {
			get {
				// The lower bound is resolved lazily through GetArenaDatabaseById with the same
				// dirty check as the other arena references.
				if (_IsPropertyDirty(_minArena, minArena_id)) { _minArena = GetDb<GameConfig>().GetArenaDatabaseById(minArena_id); }
				return _minArena;
			}
			set {
				minArena_id = value == null ? string.Empty : value.id;
				_minArena = value;
			}
		}
		ArenaTemplate _maxArena;
		[JsonIgnore]
		public ArenaTemplate maxArena {
			get {
				// The upper bound is resolved independently of the lower one. Nothing here checks
				// that minArena comes before maxArena.
				if (_IsPropertyDirty(_maxArena, maxArena_id)) { _maxArena = GetDb<GameConfig>().GetArenaDatabaseById(maxArena_id); }
				return _maxArena;
			}
			// Assigning null clears maxArena_id to empty, and Write then omits key 2.
			set {
				maxArena_id = value == null ? string.Empty : value.id;
				_maxArena = value;
			}
		}

		override protected void ReadKey (int _key, ProtoInput _input) {
			switch (_key) {
			case 1:
				minArena_id = _input.ReadString();
				break;
			case 2:
				maxArena_id = _input.ReadString();
				break;
			default:
				_input.Skip();
				return;
			}
		}

		override public void Write(ProtoOutput _output) {
			// Each bound is written only when its id is non-empty, so an unset bound reads back as
			// the empty-string initializer.
			if (!String.IsNullOrEmpty(minArena_id)) { _output.Write(1u, minArena_id); }
			if (!String.IsNullOrEmpty(maxArena_id)) { _output.Write(2u, maxArena_id); }
		}


	}
}
