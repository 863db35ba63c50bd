/*
 * Records a session goal id and its start time under keys 1 and 2. Both are always written, and
 * other keys are skipped on read.
 */
using System;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class StartSessionGoalAudit : ProtoItem
	{
		public string sessionGoalId = string.Empty;
		public long startTimeMsecs;
		/// <summary>
		/// Wraps startTimeMsecs as a DateTime from RakshaConstants.Epoch. Setting Epoch plus 1
		/// second stores 1000.
		/// </summary>
		public DateTime startTime { get { return RakshaConstants.Epoch.AddMilliseconds(startTimeMsecs); } set { startTimeMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				sessionGoalId = _input.ReadString();
				break;
			case 2:
				startTimeMsecs = _input.ReadLong();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, sessionGoalId);
			_output.Write (2, startTimeMsecs);
		}
	}
}
