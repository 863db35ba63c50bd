/*
 * Sends a kart id under key 1 and skips other keys on read.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SavePlayerKart : ProtoItem
	{
		[DefaultValue(0L)] public uint kartId;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				kartId = _input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// A zero id is not written, so a reader that gets no key 1 keeps kartId at 0, the same
			// value that was sent.
			if (kartId != 0) {
				_output.Write (1, kartId);
			}
		}
	}
}
