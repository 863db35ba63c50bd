/*
 * Records a new goal id, a skip time in milliseconds, a free initial progress count and an
 * optional Resource cost under keys 1 to 4, all shared by ReadKey and Write.
 */
using System;
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SkipSessionGoalAudit : ProtoItem
	{
		public string newGoalId = string.Empty;
		public long skipTimeMsecs;
		/// <summary>
		/// DateTime view of skipTimeMsecs, counted from RakshaConstants.Epoch. Assigning Epoch plus
		/// 3.9 ms stores 3.
		/// </summary>
		public DateTime skipTime { get { return RakshaConstants.Epoch.AddMilliseconds(skipTimeMsecs); } set { skipTimeMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }
		public int freeInitialProgress;
		[DefaultValue(null)] public Resource cost;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				newGoalId = _input.ReadString();
				break;
			case 2:
				skipTimeMsecs = _input.ReadLong();
				break;
			case 3:
				freeInitialProgress = _input.ReadInt();
				break;
			case 4:
				cost = (Resource) _input.ReadObject (typeof(Resource));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, newGoalId);
			_output.Write (2, skipTimeMsecs);
			_output.Write (3, freeInitialProgress);
			// Only cost is conditional. The id and both ints are written even when empty or zero.
			if (cost != null) {
				_output.Write (4, cost, true);
			}
		}
	}
}
