/*
 * Admin request carrying a username for a clide, as string fields 1 and 2. Write is called for
 * both even when they are empty, and any other key read is skipped.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminChangePlayerNameReq : ProtoItem {
		public string clide = string.Empty;
		public string username = string.Empty;
		public AdminChangePlayerNameReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					username = _input.ReadString();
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
			// 2 - username
			_output.Write(2, this.username);
		}
	}
}
