/*
 * Admin reply holding one UserProfileTO as nested field 1. player stays null when the field is
 * absent and is left out of Write when null, so null means the reply carried no profile.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminGetPlayerResp : ProtoItem {
		[DefaultValue(null)] public com.torvinex.orca.model.UserProfileTO player = null;
		public AdminGetPlayerResp() : base() { }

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
