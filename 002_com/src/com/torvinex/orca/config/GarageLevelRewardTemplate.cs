/*
 * Describes the reward for one garage level: an id, xp, soft and premium amounts, and gacha boxes
 * stored as a list of uint ids. The gachaBoxReward property turns those ids into templates through
 * GameConfig and caches the resulting array.
 */
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	public class GarageLevelRewardTemplate : raksha.RakshaItem
	{
		public GarageLevelRewardTemplate()
		{
		}

		public GarageLevelRewardTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public GachaBoxTemplate[] gachaBoxReward
		{
			get {
				if (this._gachaBoxReward == null) {
					// The lookup runs only while the cache is null. Assign through the property to
					// keep the ids and the cache together.
					this._gachaBoxReward = this.GetDb<GameConfig>().GetGachaBoxList(this.gachaBoxReward_id);
				}
				return this._gachaBoxReward;
			}
			set {
				this.gachaBoxReward_id = this._GetListIds<GachaBoxTemplate, uint>(value, (GachaBoxTemplate o) => o.id);
				this._gachaBoxReward = value;
			}
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key) {
			case 1:
				this.id = _input.ReadUint();
				return;
			case 2:
				// xpReward uses the Z read and write pair. Changing only one side would misread
				// the value.
				this.xpReward = _input.ReadIntZ();
				return;
			case 3:
				this.softReward = _input.ReadInt();
				return;
			case 4:
				this.premiumReward = _input.ReadInt();
				return;
			case 5:
				this.gachaBoxReward_id = _input.ReadUints();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			_output.Write(1u, this.id);
			_output.WriteZ(2u, this.xpReward);
			if (this.softReward != 0) {
				_output.Write(3u, this.softReward);
			}
			if (this.premiumReward != 0) {
				_output.Write(4u, this.premiumReward);
			}
			// Written without an emptiness check, unlike the two currency fields above.
			_output.Write(5u, this.gachaBoxReward_id);
		}

		public uint id;

		public int xpReward;

		[DefaultValue(0)]
		public int softReward;

		[DefaultValue(0)]
		public int premiumReward;

		public uint[] gachaBoxReward_id = new uint[0];

		private GachaBoxTemplate[] _gachaBoxReward;
	}
}
