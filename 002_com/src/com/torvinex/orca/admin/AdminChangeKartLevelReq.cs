/*
 * Admin request carrying a kart level for a kartId and a clide, as field 1 (clide), field 2
 * (kartId, unsigned) and field 3 (level, signed). Write emits all three even when they are zero or
 * empty.
 */
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminChangeKartLevelReq : ProtoItem {
		public uint kartId;
		public int level;
		public string clide = string.Empty;
		public AdminChangeKartLevelReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					clide = _input.ReadString();
					break;
				}
				case 2: {
					kartId = _input.ReadUint();
					break;
				}
				case 3: {
					level = _input.ReadInt();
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
			// 2 - kartId
			_output.Write(2, this.kartId);
			// 3 - level
			_output.Write(3, this.level);
		}
	}
}
