/*
 * Admin request carrying a clide and a debug flag. The fields are declared in a different order
 * from their keys: clide is field 1 and debug is field 2. Write emits both unconditionally.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminChangeDebugLevelReq : ProtoItem {
		public bool debug;
		public string clide = string.Empty;
		public AdminChangeDebugLevelReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					debug = _input.ReadBool();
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
			// 2 - debug
			_output.Write(2, this.debug);
		}
	}
}
