/*
 * Empty admin ping request: every key is skipped on read, and Write emits nothing.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminPingReq : ProtoItem {
		public AdminPingReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
