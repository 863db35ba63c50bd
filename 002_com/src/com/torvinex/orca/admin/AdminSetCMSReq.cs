/*
 * Admin request carrying a whole GameConfig as nested field 1. A null gameConfig is left out of
 * Write, and ReadKey leaves it null when the field is absent, so null means no config was sent.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminSetCMSReq : ProtoItem {
		[DefaultValue(null)] public com.torvinex.orca.config.GameConfig gameConfig = null;
		public AdminSetCMSReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					gameConfig = (com.torvinex.orca.config.GameConfig) _input.ReadObject(typeof(com.torvinex.orca.config.GameConfig));
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - gameConfig
			if (this.gameConfig != null) _output.Write(1, this.gameConfig, true);
		}
	}
}
