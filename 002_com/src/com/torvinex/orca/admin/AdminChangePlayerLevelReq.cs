/*
 * Admin request carrying a player level for a clide. clide is key 1 and level is key 2 despite the
 * declaration order, and both are always written, zero included.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminChangePlayerLevelReq : ProtoItem {
		public int level;
		public string clide = string.Empty;
		public AdminChangePlayerLevelReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					level = _input.ReadInt();
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - clide
			_output.Write(1, this.clide);
			// 2 - level
			_output.Write(2, this.level);
		}
	}
}
