/*
 * Records a kart id, a level range and two millisecond timestamps under keys 1 to 5. ReadKey and
 * Write use the same keys, and other keys are skipped on read.
 */
using System;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class KartUpgradeCompleteAudit : ProtoItem
	{
		public uint kartId;
		public int fromLevel;
		public int toLevel;
		public long startTimeMsecs;
		/// <summary>
		/// startTime and timeNow are DateTime views over the millisecond fields, counted from
		/// RakshaConstants.Epoch. Setting either drops the fraction, so Epoch plus 1500.9 ms stores
		/// 1500.
		/// </summary>
		public DateTime startTime { get { return RakshaConstants.Epoch.AddMilliseconds(startTimeMsecs); } set { startTimeMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }
		public long timeNowMsecs;
		public DateTime timeNow { get { return RakshaConstants.Epoch.AddMilliseconds(timeNowMsecs); } set { timeNowMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				kartId = _input.ReadUint();
				break;
			case 2:
				fromLevel = _input.ReadInt();
				break;
			case 3:
				toLevel = _input.ReadInt();
				break;
			case 4:
				startTimeMsecs = _input.ReadLong();
				break;
			case 5:
				timeNowMsecs = _input.ReadLong();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// All five fields are written with no default checks, so a zero timeNowMsecs is still
			// sent.
			_output.Write (1, kartId);
			_output.Write (2, fromLevel);
			_output.Write (3, toLevel);
			_output.Write (4, startTimeMsecs);
			_output.Write (5, timeNowMsecs);
		}
	}
}
