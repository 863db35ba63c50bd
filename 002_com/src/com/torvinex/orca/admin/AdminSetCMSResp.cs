/*
 * Empty reply to AdminSetCMSReq: every key is skipped, and nothing is written.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminSetCMSResp : ProtoItem {
		public AdminSetCMSResp() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
