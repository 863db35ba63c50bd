/*
 * Describes one map node as id strings and numbers, which ReadKey fills from numbered keys and
 * Write emits under the same keys. Each *_id string is resolved to an object only when it is asked
 * for. The name and nodeImage properties look up their database on every access. The track,
 * aiGroup, loseDialog, winDialog and bonusReward properties keep the looked-up object in a private
 * field and repeat the lookup only when _IsPropertyDirty reports the cached object against the
 * current id. Their setters store both the object and its id, so the id that Write emits stays in
 * step with what the property returns.
 */
using System;
using raksha;
using JsonFx.Json;

using com.torvinex.assets;
using com.torvinex.sharedlang;

namespace com.torvinex.orca.config
{
	public class MapNodeTemplate : RakshaItem
	{
		/// <summary>
		/// Write emits id on every call, zero included, unlike the optional fields further down.
		/// </summary>
		public UInt32 id;

		[System.ComponentModel.DefaultValue("")]
		public string name_id = string.Empty;

		[JsonIgnoreAttribute]
		public Translation name { get { return GetDb<LangConfig>().GetTranslationById(name_id); } }

		[System.ComponentModel.DefaultValue("")]
		public string nodeImage_id = string.Empty;

		[JsonIgnoreAttribute]
		public UnityAsset nodeImage { get { return GetDb<AssetsConfig>().GetAssetById(nodeImage_id); } }

		[System.ComponentModel.DefaultValue("")]
		public string track_id = string.Empty;

		TrackTemplate _track;

		[JsonIgnoreAttribute]
		public TrackTemplate track {
			get {
				// The cached _track is reused across reads. If track_id is changed directly, the
				// new GetTrackDatabaseById lookup happens only when this _IsPropertyDirty check
				// returns true.
				if(_IsPropertyDirty(_track, track_id)) {
					_track = GetDb<GameConfig>().GetTrackDatabaseById(track_id);
				}
				return _track;
			}

			set {
				// Assigning null stores an empty string rather than null, so track_id stays a
				// non-null string for Write, which emits key 4 unconditionally.
				track_id = value == null ? string.Empty : value.id;
				_track = value;
			}
		}

		/// <summary>
		/// winPosition and numOpponents start at 3 and 6, and Write compares against these same
		/// numbers. A node that keeps both values therefore writes neither key 5 nor key 6.
		/// </summary>
		[System.ComponentModel.DefaultValue(3)]
		public Int32 winPosition = 3;

		[System.ComponentModel.DefaultValue(6)]
		public Int32 numOpponents = 6;

		[System.ComponentModel.DefaultValue("")]
		public string aiGroup_id = string.Empty;

		AiGroupTemplate _aiGroup;

		[JsonIgnoreAttribute]
		public AiGroupTemplate aiGroup {
			get {
				if(_IsPropertyDirty(_aiGroup, aiGroup_id)) {
					_aiGroup = GetDb<GameConfig>().GetAiGroupById(aiGroup_id);
				}
				return _aiGroup;
			}

			set {
				aiGroup_id = value == null ? string.Empty : value.id;
				_aiGroup = value;
			}
		}

		/// <summary>
		/// elo has no DefaultValue attribute, and Write emits key 8 on every call, so the initial
		/// 800 is written out like any other value.
		/// </summary>
		public Int32 elo = 800;

		[System.ComponentModel.DefaultValue("")]
		public string loseDialog_id = string.Empty;

		GenericCharacterDialogTemplate _loseDialog;

		[JsonIgnoreAttribute]
		public GenericCharacterDialogTemplate loseDialog {
			get {
				if(_IsPropertyDirty(_loseDialog, loseDialog_id)) {
					_loseDialog = GetDb<GameConfig>().GetGenericCharacterDialogById(loseDialog_id);
				}
				return _loseDialog;
			}

			set {
				loseDialog_id = value == null ? string.Empty : value.id;
				_loseDialog = value;
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string winDialog_id = string.Empty;

		GenericCharacterDialogTemplate _winDialog;

		[JsonIgnoreAttribute]
		public GenericCharacterDialogTemplate winDialog {
			get {
				if(_IsPropertyDirty(_winDialog, winDialog_id)) {
					_winDialog = GetDb<GameConfig>().GetGenericCharacterDialogById(winDialog_id);
				}
				return _winDialog;
			}

			set {
				winDialog_id = value == null ? string.Empty : value.id;
				_winDialog = value;
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string bonusReward_id = string.Empty;

		GenericRewardTemplate _bonusReward;

		[JsonIgnoreAttribute]
		public GenericRewardTemplate bonusReward {
			get {
				if(_IsPropertyDirty(_bonusReward, bonusReward_id)) {
					_bonusReward = GetDb<GameConfig>().GetGenericRewardById(bonusReward_id);
				}
				return _bonusReward;
			}

			set {
				bonusReward_id = value == null ? string.Empty : value.id;
				_bonusReward = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public Int32 softReward;

		[System.ComponentModel.DefaultValue(0)]
		public Int32 softForLosing;

		// Creates a new item.
		public MapNodeTemplate()
		{
		}
		public MapNodeTemplate(RakshaRoot root) : base(root) {
		}
		/// <summary>
		/// Keys 9 and 12 have no case here, so they go to Skip like any unrecognised key. A key
		/// that is absent from the input leaves its field at the initial value set above.
		/// </summary>
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					id = _input.ReadUint();
					break;
				}
				case 2:
				{
					name_id = _input.ReadString();
					break;
				}
				case 3:
				{
					nodeImage_id = _input.ReadString();
					break;
				}
				case 4:
				{
					track_id = _input.ReadString();
					break;
				}
				case 5:
				{
					winPosition = _input.ReadInt();
					break;
				}
				case 6:
				{
					numOpponents = _input.ReadInt();
					break;
				}
				case 7:
				{
					aiGroup_id = _input.ReadString();
					break;
				}
				case 8:
				{
					elo = _input.ReadInt();
					break;
				}
				case 10:
				{
					loseDialog_id = _input.ReadString();
					break;
				}
				case 11:
				{
					winDialog_id = _input.ReadString();
					break;
				}
				case 13:
				{
					bonusReward_id = _input.ReadString();
					break;
				}
				case 14:
				{
					softReward = _input.ReadInt();
					break;
				}
				case 15:
				{
					softForLosing = _input.ReadInt();
					break;
				}
				default:
				{
					_input.Skip();
					break;
				}
			}// switch
		}

		/// <summary>
		/// Keys 1, 4, 8, 10 and 11 are always written. The rest are written only when they differ
		/// from their defaults: non-empty strings, a winPosition other than 3, a numOpponents other
		/// than 6, and non-zero soft rewards.
		/// </summary>
		override public void Write(ProtoOutput _output)
		{
			_output.Write(1u, id);
			if (!string.IsNullOrEmpty(name_id))
			{
				_output.Write(2u, name_id);
			}
			if (!string.IsNullOrEmpty(nodeImage_id))
			{
				_output.Write(3u, nodeImage_id);
			}
			_output.Write(4u, track_id);
			// Example: with winPosition at 3 nothing is written, and reading back into a new item
			// gives 3 from the initializer. With winPosition at 1, key 5 is written with the value
			// 1.
			if (winPosition != 3)
			{
				_output.Write(5u, winPosition);
			}
			if (numOpponents != 6)
			{
				_output.Write(6u, numOpponents);
			}
			if (!string.IsNullOrEmpty(aiGroup_id))
			{
				_output.Write(7u, aiGroup_id);
			}
			_output.Write(8u, elo);
			_output.Write(10u, loseDialog_id);
			_output.Write(11u, winDialog_id);
			if (!string.IsNullOrEmpty(bonusReward_id))
			{
				_output.Write(13u, bonusReward_id);
			}
			if (softReward != 0)
			{
				_output.Write(14u, softReward);
			}
			if (softForLosing != 0)
			{
				_output.Write(15u, softForLosing);
			}
		}

	} // MapNodeTemplate
} // com.torvinex.orca.config
