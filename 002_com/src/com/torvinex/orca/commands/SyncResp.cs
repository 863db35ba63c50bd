/*
 * Sync response returning a player profile under key 1. ReadKey reads a UserProfileTO and skips
 * other keys.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SyncResp : ProtoItem
	{
		[DefaultValue(null)] public UserProfileTO player;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				player = (UserProfileTO) _input.ReadObject (typeof(UserProfileTO));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// When player is null, nothing is written and the reader keeps null.
			if (player != null) {
				_output.Write (1, player, true);
			}
		}
	}
}
