/*
 * Envelope for admin replies: status and the optional errorCode and errorMessage fill fields 1 to
 * 3. Nested reply objects for ping, search, getPlayer, setCMS, createPlayer and getServerTime fill
 * fields 4 to 9. Only these six operations have a reply slot, so any other admin call can be
 * answered here only with status and the error fields. status is always written; every other field
 * is written only when it is set.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminResponse : ProtoItem {
		public AdminRpcStatus status;
		/// <summary>
		/// Zero means no error code: Write omits it, and on read it stays at its default of 0.
		/// </summary>
		[DefaultValue(0L)] public uint errorCode = 0;
		/// <summary>
		/// A null or empty message is not written, so it reads back as the empty-string default.
		/// </summary>
		[DefaultValue("")] public string errorMessage = string.Empty;
		[DefaultValue(null)] public AdminPingResp ping = null;
		[DefaultValue(null)] public AdminSearchResp search = null;
		[DefaultValue(null)] public AdminGetPlayerResp getPlayer = null;
		[DefaultValue(null)] public AdminSetCMSResp setCMS = null;
		[DefaultValue(null)] public AdminCreatePlayerResp createPlayer = null;
		[DefaultValue(null)] public AdminGetServerTimeResp getServerTime = null;
		public AdminResponse() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					// As with adminType in AdminRequest, any uint casts into AdminRpcStatus
					// without a range check.
					status = (AdminRpcStatus)_input.ReadUint();
					break;
				}
				case 2: {
					errorCode = _input.ReadUint();
					break;
				}
				case 3: {
					errorMessage = _input.ReadString();
					break;
				}
				case 4: {
					// A repeated key replaces the earlier object in its slot instead of merging
					// with it.
					ping = (AdminPingResp) _input.ReadObject(typeof(AdminPingResp));
					break;
				}
				case 5: {
					search = (AdminSearchResp) _input.ReadObject(typeof(AdminSearchResp));
					break;
				}
				case 6: {
					getPlayer = (AdminGetPlayerResp) _input.ReadObject(typeof(AdminGetPlayerResp));
					break;
				}
				case 7: {
					setCMS = (AdminSetCMSResp) _input.ReadObject(typeof(AdminSetCMSResp));
					break;
				}
				case 8: {
					createPlayer = (AdminCreatePlayerResp) _input.ReadObject(typeof(AdminCreatePlayerResp));
					break;
				}
				case 9: {
					getServerTime = (AdminGetServerTimeResp) _input.ReadObject(typeof(AdminGetServerTimeResp));
					break;
				}
				// Keys above 9 and key 0 are passed to Skip.
				default: {
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output) {
			// 1 - status
			_output.Write(1, (uint) this.status);
			// 2 - errorCode
			if (this.errorCode != 0L) _output.Write(2, this.errorCode);
			// 3 - errorMessage
			if (!string.IsNullOrEmpty(this.errorMessage)) _output.Write(3, this.errorMessage);
			// 4 - ping
			if (this.ping != null) _output.Write(4, this.ping, true);
			// 5 - search
			if (this.search != null) _output.Write(5, this.search, true);
			// 6 - getPlayer
			if (this.getPlayer != null) _output.Write(6, this.getPlayer, true);
			// 7 - setCMS
			if (this.setCMS != null) _output.Write(7, this.setCMS, true);
			// 8 - createPlayer
			if (this.createPlayer != null) _output.Write(8, this.createPlayer, true);
			// 9 - getServerTime
			if (this.getServerTime != null) _output.Write(9, this.getServerTime, true);
		}
	}
}
