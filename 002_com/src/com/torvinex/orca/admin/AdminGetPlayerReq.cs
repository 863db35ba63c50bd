/*
 * Admin request for one player, identified by clide, its only field (key 1). Write always emits
 * it, and any other key is skipped on read.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminGetPlayerReq : ProtoItem {
		public string clide = string.Empty;
		public AdminGetPlayerReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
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
		}
	}
}
