/*
 * Returns a single int power under key 1. Write always sends it, and ReadKey skips any other key.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SaveRaceResultResp : ProtoItem
	{
		public int power;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				power = _input.ReadInt();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, power);
		}
	}
}
