/*
 * Sends a username under key 1 and skips other keys on read.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SavePlayerName : ProtoItem
	{
		public string username = string.Empty;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				username = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// Unlike the optional strings in the other messages, username is written even when
			// empty.
			_output.Write (1, username);
		}
	}
}
