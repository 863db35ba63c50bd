/*
 * Holds the user's kart state: the selected kart, per-kart levels, owned tints and skins, and an
 * upgrading kart id with its start time. The start time is stored in kartUpgradeStartTimeMsecs as
 * milliseconds from RakshaConstants.Epoch, and the DateTime property only converts it. ReadKey and
 * Write use keys 1 to 6, and Write emits them in key order even though the fields are declared in
 * a different order.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class UserKartDataTO : ProtoItem
	{
		[DefaultValue(0L)]
		public uint selectedKartId;

		[DefaultValue(0L)]
		public uint kartUpgradingId;

		[DefaultValue(0)]
		public long kartUpgradeStartTimeMsecs;
		public DateTime kartUpgradeStartTime
		{
			get
			{
				// When the count is zero, as on a new object, this returns RakshaConstants.Epoch
				// itself. The setter truncates sub-millisecond parts.
				return RakshaConstants.Epoch.AddMilliseconds(this.kartUpgradeStartTimeMsecs);
			}
			set
			{
				this.kartUpgradeStartTimeMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public KartLevels[] kartLevels = new KartLevels[0];

		public uint[] ownedTints = new uint[0];

		public uint[] ownedSkins = new uint[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.selectedKartId = _input.ReadUint();
				break;
			case 2:
				this.kartLevels = ((KartLevels[])_input.ReadPackedObjects(typeof(KartLevels)));
				break;
			case 3:
				this.kartUpgradingId = _input.ReadUint();
				break;
			case 4:
				this.kartUpgradeStartTimeMsecs = _input.ReadLong();
				break;
			case 5:
				this.ownedTints = _input.ReadPackedUints();
				break;
			case 6:
				this.ownedSkins = _input.ReadPackedUints();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Zero ids and a zero start time are omitted. The owned-tint and owned-skin arrays are
			// always written.
			if(this.selectedKartId != 0L)
				_output.Write(1u, this.selectedKartId);
			if(this.kartLevels != null)
				_output.WritePacked(2u, this.kartLevels);
			if(this.kartUpgradingId != 0L)
				_output.Write(3u, this.kartUpgradingId);
			if(this.kartUpgradeStartTimeMsecs != 0L)
				_output.Write(4u, this.kartUpgradeStartTimeMsecs);
			_output.WritePacked(5u, this.ownedTints);
			_output.WritePacked(6u, this.ownedSkins);
		}

		#endregion ProtoItem Implementation
	}
}
