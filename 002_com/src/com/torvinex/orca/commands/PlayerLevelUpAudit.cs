/*
 * Carries the player's previous level under key 1. Write sends it even at zero, and ReadKey skips
 * any other key.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class PlayerLevelUpAudit : ProtoItem
	{
		public int fromLevel;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				fromLevel = _input.ReadInt();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1, fromLevel);
		}
	}
}
