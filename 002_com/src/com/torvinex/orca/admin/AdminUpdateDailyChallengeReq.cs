/*
 * Admin request carrying a DailyChallengeTO for a clide. clide is key 1 and is always written.
 * dailyChallenge, although declared first, is nested key 2; it is written only when non-null and
 * stays null on read when absent.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminUpdateDailyChallengeReq : ProtoItem {
		[DefaultValue(null)] public com.torvinex.orca.model.DailyChallengeTO dailyChallenge = null;
		public string clide = string.Empty;
		public AdminUpdateDailyChallengeReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					dailyChallenge = (com.torvinex.orca.model.DailyChallengeTO) _input.ReadObject(typeof(com.torvinex.orca.model.DailyChallengeTO));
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
			// 2 - dailyChallenge
			if (this.dailyChallenge != null) _output.Write(2, this.dailyChallenge, true);
		}
	}
}
