/*
 * Admin request with a time adjustment and a date-time, both held as millisecond counts on fields
 * 1 and 3; key 2 is skipped like any other unknown key. The adjustment is written only when it is
 * non-zero.
 */
using System;
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminAdjustServerTimeReq : ProtoItem {
		[DefaultValue(0L)] public long adjustmentMsecs = 0L;
		public long dateTimeMsecs;
		public AdminAdjustServerTimeReq() : base() { }
		/// <summary>
		/// There are 10,000 ticks in a millisecond, so 1500 ms gives a 1.5 s TimeSpan; the setter's
		/// integer division drops any sub-millisecond part.
		/// </summary>
		public TimeSpan adjustment { get { return new TimeSpan(this.adjustmentMsecs * 10000); } set { this.adjustmentMsecs = value.Ticks / 10000; } }
		/// <summary>
		/// Counts milliseconds from RakshaConstants.Epoch; the setter's cast to long truncates
		/// fractional milliseconds.
		/// </summary>
		public DateTime dateTime { get { return RakshaConstants.Epoch.AddMilliseconds(this.dateTimeMsecs); } set { this.dateTimeMsecs = (long) (value - RakshaConstants.Epoch).TotalMilliseconds; } }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					adjustmentMsecs = _input.ReadLong();
					break;
				}
				case 3: {
					dateTimeMsecs = _input.ReadLong();
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - adjustmentMsecs
			if (this.adjustmentMsecs != 0L) _output.Write(1, this.adjustmentMsecs);
			// 3 - dateTimeMsecs
			_output.Write(3, this.dateTimeMsecs);
		}
	}
}
