/*
 * Sync request carrying an optional new player name under key 1.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SyncReq : ProtoItem
	{
		[DefaultValue("")] public string newPlayerName = string.Empty;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				newPlayerName = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// Null and empty names are not sent, so the reader keeps string.Empty in both cases.
			if (!string.IsNullOrEmpty(newPlayerName)) {
				_output.Write (1, newPlayerName);
			}
		}
	}
}
