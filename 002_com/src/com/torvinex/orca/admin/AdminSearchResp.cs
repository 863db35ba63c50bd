/*
 * Admin search reply listing UserProfileTO players as repeated field 1. The array starts empty
 * rather than null, and Write skips it only when it has been set to null.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminSearchResp : ProtoItem {
		public com.torvinex.orca.model.UserProfileTO[] players = new com.torvinex.orca.model.UserProfileTO[0];
		public AdminSearchResp() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					players = (com.torvinex.orca.model.UserProfileTO[])_input.ReadObjects(typeof(com.torvinex.orca.model.UserProfileTO));
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - players
			if (this.players != null) _output.Write(1, this.players);
		}
	}
}
