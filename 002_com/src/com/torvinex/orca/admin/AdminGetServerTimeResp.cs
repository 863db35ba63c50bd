/*
 * Admin reply with a time adjustment on field 1 and a date-time on field 2. Both are held as
 * milliseconds and always written, even when they are zero.
 */
using System;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminGetServerTimeResp : ProtoItem {
		public long adjustmentMsecs;
		public long dateTimeMsecs;
		public AdminGetServerTimeResp() : base() { }
		/// <summary>
		/// There are 10,000 ticks in a millisecond, so 250 ms reads as a 0.25 s TimeSpan; the
		/// setter truncates anything below one millisecond.
		/// </summary>
		public TimeSpan adjustment { get { return new TimeSpan(this.adjustmentMsecs * 10000); } set { this.adjustmentMsecs = value.Ticks / 10000; } }
		/// <summary>
		/// Counts milliseconds from RakshaConstants.Epoch; unlike AdminAdjustServerTimeReq, this
		/// date-time uses key 2, not key 3.
		/// </summary>
		public DateTime dateTime { get { return RakshaConstants.Epoch.AddMilliseconds(this.dateTimeMsecs); } set { this.dateTimeMsecs = (long) (value - RakshaConstants.Epoch).TotalMilliseconds; } }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					adjustmentMsecs = _input.ReadLong();
					break;
				}
				case 2: {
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
			_output.Write(1, this.adjustmentMsecs);
			// 2 - dateTimeMsecs
			_output.Write(2, this.dateTimeMsecs);
		}
	}
}
