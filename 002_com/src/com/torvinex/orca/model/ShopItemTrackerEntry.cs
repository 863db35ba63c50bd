/*
 * Tracks one shop item: a counter of claimed video extras and the time tracking started. That time
 * is stored as milliseconds from RakshaConstants.Epoch behind a DateTime property.
 */
using JsonFx.Json;
using raksha;
using System;

namespace com.torvinex.orca.model
{
	public class ShopItemTrackerEntry : ProtoItem
	{
		public uint shopItemId;

		public long timeStartedMsecs;
		public DateTime timeStarted
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(this.timeStartedMsecs);
			}
			set
			{
				// Truncates to whole milliseconds, so a time 0.9 ms after the epoch stores 0.
				this.timeStartedMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public int claimedVideoExtraCounter;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.shopItemId = _input.ReadUint();
				break;
			case 2:
				this.timeStartedMsecs = _input.ReadLong();
				break;
			case 3:
				this.claimedVideoExtraCounter = _input.ReadInt();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// All three fields are written every time, zeros included, so the output always
			// carries keys 1 to 3.
			_output.Write(1u, this.shopItemId);
			_output.Write(2u, this.timeStartedMsecs);
			_output.Write(3u, this.claimedVideoExtraCounter);
		}

		#endregion ProtoItem Implementation
	}
}
