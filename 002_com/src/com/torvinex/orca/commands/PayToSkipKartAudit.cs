/*
 * Records a kart id, a skip time in milliseconds and an optional Resource cost under keys 1 to 3.
 * ReadKey and Write share these keys.
 */
using System;
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class PayToSkipKartAudit : ProtoItem
	{
		public uint kartId;
		public long skipTimeMsecs;
		/// <summary>
		/// DateTime view of skipTimeMsecs, counted from RakshaConstants.Epoch. The setter drops
		/// fractional milliseconds.
		/// </summary>
		public DateTime skipTime { get { return RakshaConstants.Epoch.AddMilliseconds(skipTimeMsecs); } set { skipTimeMsecs = (long) (value-RakshaConstants.Epoch).TotalMilliseconds; } }
		[DefaultValue(null)] public Resource cost;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				kartId = _input.ReadUint();
				break;
			case 2:
				skipTimeMsecs = _input.ReadLong();
				break;
			case 3:
				cost = (Resource) _input.ReadObject (typeof(Resource));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, kartId);
			_output.Write (2, skipTimeMsecs);
			// Only cost is optional. When it is null, key 3 is left off and a reader keeps cost
			// null.
			if (cost != null) {
				_output.Write (3, cost, true);
			}
		}
	}
}
