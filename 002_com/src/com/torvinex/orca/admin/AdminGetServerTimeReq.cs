/*
 * Empty admin request: ReadKey skips every key and Write emits nothing.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminGetServerTimeReq : ProtoItem {
		public AdminGetServerTimeReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
