/*
 * Admin request carrying gifts for a clide: the clide on field 1, Resource entries on field 2 and
 * UserInventoryItem entries on field 3. Both arrays start empty rather than null. Write always
 * emits clide and each array unless it has been set to null. Any other key is skipped on read.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminSendGiftReq : ProtoItem {
		public string clide = string.Empty;
		public com.torvinex.orca.config.Resource[] resourceGifts = new com.torvinex.orca.config.Resource[0];
		public com.torvinex.orca.model.UserInventoryItem[] gachaGifts = new com.torvinex.orca.model.UserInventoryItem[0];
		public AdminSendGiftReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					resourceGifts = (com.torvinex.orca.config.Resource[])_input.ReadObjects(typeof(com.torvinex.orca.config.Resource));
					break;
				}
				case 3: {
					gachaGifts = (com.torvinex.orca.model.UserInventoryItem[])_input.ReadObjects(typeof(com.torvinex.orca.model.UserInventoryItem));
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
			// 2 - resourceGifts
			if (this.resourceGifts != null) _output.Write(2, this.resourceGifts);
			// 3 - gachaGifts
			if (this.gachaGifts != null) _output.Write(3, this.gachaGifts);
		}
	}
}
