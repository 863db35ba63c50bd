/*
 * Records a new uint Elo power under key 1. It is written even when zero, and other keys are
 * skipped on read.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SetEloPowerAudit : ProtoItem
	{
		public uint newEloPower;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				newEloPower = _input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, newEloPower);
		}
	}
}
