/*
 * Admin request carrying UserSessionGoalDataTO for a clide. clide is key 1 and is always written.
 * sessionGoalData is nested key 2; it is written only when non-null and stays null after reading
 * when the field is absent. Any other key is skipped.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminUpdateSessionGoalReq : ProtoItem {
		[DefaultValue(null)] public com.torvinex.orca.model.UserSessionGoalDataTO sessionGoalData = null;
		public string clide = string.Empty;
		public AdminUpdateSessionGoalReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					sessionGoalData = (com.torvinex.orca.model.UserSessionGoalDataTO) _input.ReadObject(typeof(com.torvinex.orca.model.UserSessionGoalDataTO));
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
			// 2 - sessionGoalData
			if (this.sessionGoalData != null) _output.Write(2, this.sessionGoalData, true);
		}
	}
}
