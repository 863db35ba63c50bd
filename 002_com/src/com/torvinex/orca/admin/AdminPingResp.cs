/*
 * Empty admin ping reply: ReadKey skips every key, and Write writes no fields.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminPingResp : ProtoItem {
		public AdminPingResp() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
