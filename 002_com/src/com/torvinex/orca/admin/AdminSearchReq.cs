/*
 * Admin search request with one searchTerm string on key 1. A null or empty term is not written,
 * so it reads back as the empty-string default.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminSearchReq : ProtoItem {
		[DefaultValue("")] public string searchTerm = string.Empty;
		public AdminSearchReq() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					searchTerm = _input.ReadString();
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - searchTerm
			if (!string.IsNullOrEmpty(this.searchTerm)) _output.Write(1, this.searchTerm);
		}
	}
}
