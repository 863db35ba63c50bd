using System.ComponentModel;
using raksha;

namespace com.torvinex.network.proto {
	/// <summary>
	/// Gateway answer to a message. The GW_STATUS_* names are the same values under the names the
	/// user service reads.
	/// </summary>
	public enum GatewayStatus {
		OK = 0,
		MAINTENANCE = 1,
		UPGRADE = 2,
		GW_STATUS_MAINTENANCE = MAINTENANCE,
		GW_STATUS_NEW_VERSION = UPGRADE
	}

	/// <summary>
	/// The version the gateway asks the client to move to, with the store addresses.
	/// </summary>
	public class VersionInfoTO : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string appleUpgradeUrl = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string androidUpgradeUrl = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool forcedUpgrade;
		
		
		public VersionInfoTO() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 2:
					appleUpgradeUrl = _input.ReadString();
					break;
				case 3:
					androidUpgradeUrl = _input.ReadString();
					break;
				case 4:
					forcedUpgrade = _input.ReadBool();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(appleUpgradeUrl)) {
				_output.Write(2, this.appleUpgradeUrl);
			}
			if (!string.IsNullOrEmpty(androidUpgradeUrl)) {
				_output.Write(3, this.androidUpgradeUrl);
			}
			if (forcedUpgrade) {
				_output.Write(4, this.forcedUpgrade);
			}
		}
	}
	
	/// <summary>
	/// Leads every message from the client: the call id that the reply carries back, and the
	/// service that takes the payload.
	/// </summary>
	public class ClientServerMessageHeader : ProtoItem {
		public int id;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string service = string.Empty;
		
		
		public ClientServerMessageHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					service = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			if (!string.IsNullOrEmpty(service)) {
				_output.Write(2, this.service);
			}
		}
	}
	
	/// <summary>
	/// Leads every reply from the server: the id of the call it answers, the gateway status and,
	/// when there is one, the newer version.
	/// </summary>
	public class ServerClientMessageHeader : ProtoItem {
		public int id;
		
		public GatewayStatus status;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public VersionInfoTO newversion;
		
		
		public ServerClientMessageHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					status = (GatewayStatus)_input.ReadInt();
					break;
				case 3:
					newversion = (VersionInfoTO)_input.ReadObject(typeof(VersionInfoTO));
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
			if (newversion != null) {
				_output.Write(3, this.newversion, true);
			}
		}
	}
}
