/*
 * Proto messages of the user service, with each field under a numbered key. BaseReq and BaseResp
 * carry an id and a type, and under key 7 the login request or its reply. Each ReadKey sets the
 * field of the key it meets and skips the rest, so a field missing from the wire keeps its initial
 * value. Write leaves out empty strings, a zero timestamp and null messages, but always writes the
 * ids and enums.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	/// <summary>
	/// Envelope of every user-service request: the sequence id, the client's clock and version, the
	/// type, and the message of that type.
	/// </summary>
	public class BaseReq : ProtoItem {
		/// <summary>
		/// The server copies this id into BaseResp.id, so a reply can be matched to its request.
		/// </summary>
		public int id;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long timestamp;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string appVersion = string.Empty;
		
		public ReqRepType type;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public ReqAllInOneLogin reqAllInOneLogin;
		
		
		public BaseReq() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					timestamp = _input.ReadLong();
					break;
				case 3:
					appVersion = _input.ReadString();
					break;
				case 4:
					type = (ReqRepType)_input.ReadInt();
					break;
				case 7:
					// Key 7 is the only message key read; keys 5 and 6 fall to the default and are
					// skipped.
					reqAllInOneLogin = (ReqAllInOneLogin)_input.ReadObject(typeof(ReqAllInOneLogin));
					break;
				default:
					// An unknown key is skipped rather than failing, so a message with extra
					// fields still reads.
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			// The id and type go out even when zero, while a zero timestamp or an empty version is
			// left out and reads back as 0 and "".
			_output.Write(1, this.id);
			if (timestamp != 0L) {
				_output.Write(2, this.timestamp);
			}
			if (!string.IsNullOrEmpty(appVersion)) {
				_output.Write(3, this.appVersion);
			}
			_output.Write(4, (int)this.type);
			if (reqAllInOneLogin != null) {
				_output.Write(7, this.reqAllInOneLogin, true);
			}
		}
	}
	
	/// <summary>
	/// Envelope of every user-service reply: the id of the request, its status and the message of
	/// its type.
	/// </summary>
	public class BaseResp : ProtoItem {
		public int id;
		
		/// <summary>
		/// The server starts this at NOT_FOUND and sets OK only for an AllInOneLogin request that
		/// carries its message.
		/// </summary>
		public ReqRepStatus status;
		
		public ReqRepType type;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public RespAllInOneLogin respAllInOneLogin;
		
		
		public BaseResp() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					status = (ReqRepStatus)_input.ReadInt();
					break;
				case 3:
					type = (ReqRepType)_input.ReadInt();
					break;
				case 7:
					respAllInOneLogin = (RespAllInOneLogin)_input.ReadObject(typeof(RespAllInOneLogin));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			_output.Write(2, (int)this.status);
			_output.Write(3, (int)this.type);
			if (respAllInOneLogin != null) {
				_output.Write(7, this.respAllInOneLogin, true);
			}
		}
	}
	
	/// <summary>
	/// Logs in with whatever the client holds: the stored cinta, and the username when that login
	/// is enabled. With neither, the server makes a new player.
	/// </summary>
	public class ReqAllInOneLogin : ProtoItem {
		/// <summary>
		/// None (0) is the only value, so any other number read from key 4 casts to an unnamed
		/// value.
		/// </summary>
		public enum MigrationType {
			None = 0
		}
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string username = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string cinta = string.Empty;
		
		public LoginBy loginBy = LoginBy.UNKNOWN;
		
		public MigrationType migrateLogins;
		
		
		public ReqAllInOneLogin() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					username = _input.ReadString();
					break;
				case 2:
					cinta = _input.ReadString();
					break;
				case 3:
					loginBy = (LoginBy)_input.ReadInt();
					break;
				case 4:
					migrateLogins = (MigrationType)_input.ReadInt();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(username)) {
				_output.Write(1, this.username);
			}
			// The server looks a player up by this cinta first, then by the username, so a stored
			// cinta wins over the name.
			if (!string.IsNullOrEmpty(cinta)) {
				_output.Write(2, this.cinta);
			}
			// Both enums are always written, even at their initial values.
			_output.Write(3, (int)this.loginBy);
			_output.Write(4, (int)this.migrateLogins);
		}
	}
	
	/// <summary>
	/// The identity the server logged in: the device's cinta, the player's clide and the ticket
	/// that later batches carry.
	/// </summary>
	public class RespAllInOneLogin : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string cinta = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string clide = string.Empty;
		
		/// <summary>
		/// The server makes a new ticket on each login; a batch whose ticket matches no player gets
		/// a 403 error instead of responses.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute("")]
		public string authenticationTicket = string.Empty;
		
		
		public RespAllInOneLogin() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					cinta = _input.ReadString();
					break;
				case 2:
					clide = _input.ReadString();
					break;
				case 3:
					authenticationTicket = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		/// <summary>
		/// All three strings are optional on the wire; one left out reads back as empty, since each
		/// field starts as string.Empty.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(cinta)) {
				_output.Write(1, this.cinta);
			}
			if (!string.IsNullOrEmpty(clide)) {
				_output.Write(2, this.clide);
			}
			if (!string.IsNullOrEmpty(authenticationTicket)) {
				_output.Write(3, this.authenticationTicket);
			}
		}
	}
}
