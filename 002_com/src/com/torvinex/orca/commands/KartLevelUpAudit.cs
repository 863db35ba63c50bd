/*
 * Records a kart id, a from and to level, and a start time in milliseconds under keys 1 to 4.
 * ReadKey and Write use the same keys, and unknown keys are skipped on read.
 */
using System;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class KartLevelUpAudit : ProtoItem
	{
		public uint kartId;
		public int fromLevel;
		public int toLevel;
		public long startTimeMsecs;
		/// <summary>
		/// Views startTimeMsecs, counted from RakshaConstants.Epoch, as a DateTime. The setter
		/// casts to long, so Epoch plus 2.7 ms stores 2.
		/// </summary>
		public DateTime startTime { get { return RakshaConstants.Epoch.AddMilliseconds(startTimeMsecs); } set { startTimeMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }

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
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// Every field is written with no default check, so zero levels and times are still
			// sent.
			_output.Write (1, kartId);
			_output.Write (2, fromLevel);
			_output.Write (3, toLevel);
			_output.Write (4, startTimeMsecs);
		}
	}
}
