/*
 * Describes a reward bundle: soft and premium currency, xp, honor, gacha boxes, an optional kart
 * and an optional character. Only ids are serialized. The gachaBox, kart and character properties
 * resolve those ids to templates through GameConfig, each caching the result beside its id, and
 * their setters write the id before the cache. Write omits fields that hold their defaults, and
 * ReadKey leaves the initializers for keys it never sees.
 */
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	public class GenericRewardTemplate : raksha.RakshaItem
	{
		public GenericRewardTemplate()
		{
		}

		public GenericRewardTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public GachaBoxTemplate[] gachaBox
		{
			get {
				// This list lookup runs only while the cache is null, whereas kart and character
				// rerun whenever _IsPropertyDirty flags them.
				if (this._gachaBox == null) {
					this._gachaBox = this.GetDb<GameConfig>().GetGachaBoxList(this.gachaBox_id);
				}
				return this._gachaBox;
			}
			set {
				this.gachaBox_id = this._GetListIds<GachaBoxTemplate, uint>(value, (GachaBoxTemplate o) => o.id);
				this._gachaBox = value;
			}
		}

		[JsonFx.Json.JsonIgnore]
		public KartTemplate kart
		{
			get {
				if (this._IsPropertyDirty(this._kart, this.kart_id)) {
					// A null kart_id skips the config query and yields null.
					this._kart = ((!this.kart_id.HasValue) ? null : this.GetDb<GameConfig>().GetKartDatabaseById(this.kart_id.Value));
				}
				return this._kart;
			}
			set {
				// Storing value.id keeps the serialized id in step with the assigned kart; null
				// clears both.
				this.kart_id = ((value == null) ? null : new uint?(value.id));
				this._kart = value;
			}
		}

		[JsonFx.Json.JsonIgnore]
		public CharacterTemplate character
		{
			get {
				if (this._IsPropertyDirty(this._character, this.character_id)) {
					this._character = this.GetDb<GameConfig>().GetCharacterDatabaseById(this.character_id);
				}
				return this._character;
			}
			set {
				this.character_id = ((value == null) ? string.Empty : value.id);
				this._character = value;
			}
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key) {
			case 1:
				this.id = _input.ReadString();
				return;
			case 2:
				this.soft = _input.ReadInt();
				return;
			case 3:
				this.premium = _input.ReadInt();
				return;
			case 4:
				this.gachaBox_id = _input.ReadUints();
				return;
			case 5:
				this.xp = _input.ReadInt();
				return;
			case 6:
				this.honor = _input.ReadInt();
				return;
			case 7:
				this.kart_id = new uint?(_input.ReadUint());
				return;
			case 8:
				this.character_id = _input.ReadString();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			_output.Write(1u, this.id);
			if (this.soft != 0) {
				_output.Write(2u, this.soft);
			}
			if (this.premium != 0) {
				_output.Write(3u, this.premium);
			}
			// The box id list is written with no emptiness check, unlike the optional scalars
			// around it.
			_output.Write(4u, this.gachaBox_id);
			if (this.xp != 0) {
				_output.Write(5u, this.xp);
			}
			if (this.honor != 0) {
				_output.Write(6u, this.honor);
			}
			// An id of 0 is dropped like null, so it reads back as null.
			if (this.kart_id != null && this.kart_id.Value != 0u) {
				_output.Write(7u, this.kart_id.Value);
			}
			// Empty and null are both skipped; the setter maps null to the empty string.
			if (!string.IsNullOrEmpty(this.character_id)) {
				_output.Write(8u, this.character_id);
			}
		}

		public string id = string.Empty;

		[DefaultValue(0)]
		public int soft;

		[DefaultValue(0)]
		public int premium;

		public uint[] gachaBox_id = new uint[0];

		private GachaBoxTemplate[] _gachaBox;

		[DefaultValue(0)]
		public int xp;

		[DefaultValue(0)]
		public int honor;

		[DefaultValue(0)]
		public uint? kart_id;

		private KartTemplate _kart;

		[DefaultValue("")]
		public string character_id = string.Empty;

		private CharacterTemplate _character;
	}
}
