/*
 * Admin request carrying a currentNode value for a clide. clide is key 1 and currentNode is key 2,
 * and Write emits both even when the node is 0 or the clide is empty.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminUpdateMapNodeReq : ProtoItem {
		public int currentNode;
		public string clide = string.Empty;
		public AdminUpdateMapNodeReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					currentNode = _input.ReadInt();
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
			// 2 - currentNode
			_output.Write(2, this.currentNode);
		}
	}
}
