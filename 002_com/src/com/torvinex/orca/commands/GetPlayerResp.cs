/*
 * Carries one player profile under key 1; ReadKey reads it as a UserProfileTO and skips any other
 * key.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class GetPlayerResp : ProtoItem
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
			// A null player writes nothing, so the reader's player stays null.
			if (player != null) {
				_output.Write (1, player, true);
			}
		}
	}
}
