/*
 * Sends a gacha box id under key 1. Write sends it even when it is zero, and ReadKey skips any
 * other key.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class OpenGachaReq : ProtoItem
	{
		public uint gachaBoxId;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				gachaBoxId = _input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, gachaBoxId);
		}
	}
}
