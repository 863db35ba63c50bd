/*
 * Holds one gacha prize entry and moves it to and from a keyed binary stream, with ReadKey and
 * Write sharing the same key number for each field. The kartSkin, kartTint and character
 * properties resolve stored ids into templates through GameConfig, each keeping a private cache
 * beside its id. Only the ids are serialized. Write omits fields that hold their default, and
 * ReadKey assigns only the keys it meets, so an absent key leaves the field initializer's value in
 * place.
 */
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	public class GachaPrizeTemplate : raksha.RakshaItem
	{
		public GachaPrizeTemplate()
		{
		}

		public GachaPrizeTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public KartSkinTemplate kartSkin
		{
			get {
				// The lookup reruns whenever _IsPropertyDirty reports the cached skin out of step
				// with kartSkin_id. A null id gives a null skin without querying the config.
				if (this._IsPropertyDirty(this._kartSkin, this.kartSkin_id)) {
					this._kartSkin = ((!this.kartSkin_id.HasValue) ? null : this.GetDb<GameConfig>().GetKartSkinById(this.kartSkin_id.Value));
				}
				return this._kartSkin;
			}
			set {
				// The id is set before the cache, so the value Write serializes matches the object
				// just assigned. Assigning null clears both.
				this.kartSkin_id = ((value == null) ? null : new uint?(value.id));
				this._kartSkin = value;
			}
		}

		[JsonFx.Json.JsonIgnore]
		public KartTintTemplate kartTint
		{
			get {
				if (this._IsPropertyDirty(this._kartTint, this.kartTint_id)) {
					this._kartTint = ((!this.kartTint_id.HasValue) ? null : this.GetDb<GameConfig>().GetKartTintById(this.kartTint_id.Value));
				}
				return this._kartTint;
			}
			set {
				this.kartTint_id = ((value == null) ? null : new uint?(value.id));
				this._kartTint = value;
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
				// Null becomes the empty string rather than null, which matches the field default
				// and the empty check in Write.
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
				this.gachaSetId = _input.ReadString();
				return;
			case 3:
				this.weight = _input.ReadInt();
				return;
			case 4:
				this.showOnClient = _input.ReadBool();
				return;
			case 5:
				this.kartSkin_id = new uint?(_input.ReadUint());
				return;
			case 6:
				this.kartTint_id = new uint?(_input.ReadUint());
				return;
			case 7:
				this.character_id = _input.ReadString();
				return;
			case 8:
				this.soft = _input.ReadInt();
				return;
			case 9:
				this.premium = _input.ReadInt();
				return;
			default:
				// Skipping unknown keys lets data that carries extra fields still load.
				_input.Skip();
				return;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			_output.Write(1u, this.id);
			_output.Write(2u, this.gachaSetId);
			_output.Write(3u, this.weight);
			// Only false is written, because true is restored by the field initializer when key 4
			// is absent.
			if (this.showOnClient != true) {
				_output.Write(4u, this.showOnClient);
			}
			// Both null and 0 are omitted, so an id of 0 reads back as null, not 0.
			if (this.kartSkin_id != null && this.kartSkin_id.Value != 0u) {
				_output.Write(5u, this.kartSkin_id.Value);
			}
			if (this.kartTint_id != null && this.kartTint_id.Value != 0u) {
				_output.Write(6u, this.kartTint_id.Value);
			}
			if (!string.IsNullOrEmpty(this.character_id)) {
				_output.Write(7u, this.character_id);
			}
			if (this.soft != 0) {
				_output.Write(8u, this.soft);
			}
			if (this.premium != 0) {
				_output.Write(9u, this.premium);
			}
		}

		public string id = string.Empty;

		public string gachaSetId = string.Empty;

		public int weight;

		[DefaultValue(true)]
		public bool showOnClient = true;

		[DefaultValue(0)]
		public uint? kartSkin_id;

		private KartSkinTemplate _kartSkin;

		[DefaultValue(0)]
		public uint? kartTint_id;

		private KartTintTemplate _kartTint;

		[DefaultValue("")]
		public string character_id = string.Empty;

		private CharacterTemplate _character;

		[DefaultValue(0)]
		public int soft;

		[DefaultValue(0)]
		public int premium;
	}
}
