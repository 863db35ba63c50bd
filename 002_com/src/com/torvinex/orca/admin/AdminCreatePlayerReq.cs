/*
 * Admin request wrapping one UserProfileTO as nested field 1. A null player is not written, and
 * ReadKey leaves player null when the field is absent, so a missing profile reads back as null.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminCreatePlayerReq : ProtoItem {
		[DefaultValue(null)] public com.torvinex.orca.model.UserProfileTO player = null;
		public AdminCreatePlayerReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					player = (com.torvinex.orca.model.UserProfileTO) _input.ReadObject(typeof(com.torvinex.orca.model.UserProfileTO));
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - player
			if (this.player != null) _output.Write(1, this.player, true);
		}
	}
}
