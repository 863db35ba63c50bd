/*
 * Admin request carrying a clide and a list of UserInventoryItem entries as proto fields 1 and 2.
 * ReadKey fills each field by its key and skips any other key. Write always emits clide but omits
 * gachaItem when it is null.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminAdjustInventoryItemReq : ProtoItem {
		public string clide = string.Empty;
		public com.torvinex.orca.model.UserInventoryItem[] gachaItem = new com.torvinex.orca.model.UserInventoryItem[0];
		public AdminAdjustInventoryItemReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					gachaItem = (com.torvinex.orca.model.UserInventoryItem[])_input.ReadObjects(typeof(com.torvinex.orca.model.UserInventoryItem));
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
			// 2 - gachaItem
			if (this.gachaItem != null) _output.Write(2, this.gachaItem);
		}
	}
}
