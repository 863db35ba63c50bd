/*
 * Defines the RPC envelope. A BatchRequest carries Request entries and a BatchResponse carries
 * Response entries, each pairing an id and an rpcType with header and body bytes that this code
 * does not decode. Errors travel as RpcError objects, either on a single response or on the whole
 * batch. ReadKey fills fields by key and skips unknown keys, and Write leaves out null bytes, null
 * objects, zero times and empty strings for the optional fields.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.rpc;

namespace com.torvinex.rpc {
	/// <summary>
	/// code and message are always written, even when they are 0 or empty.
	/// </summary>
	public class RpcError : ProtoItem {
		public int code;
		
		public string message = string.Empty;
		
		
		public RpcError() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					code = _input.ReadInt();
					break;
				case 2:
					message = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.code);
			_output.Write(2, this.message);
		}
	}
	
	/// <summary>
	/// id and rpcType are always written. header goes out only when non-null, while body is written
	/// on every call.
	/// </summary>
	public class Request : ProtoItem {
		public int id;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] header;
		
		public int rpcType;
		
		public byte[] body;
		
		
		public Request() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					header = _input.ReadBytes();
					break;
				case 3:
					rpcType = _input.ReadInt();
					break;
				case 4:
					body = _input.ReadBytes();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			if (this.header != null) {
				_output.Write(2, this.header);
			}
			_output.Write(3, this.rpcType);
			_output.Write(4, this.body);
		}
	}
	
	/// <summary>
	/// Uses the same id, header and rpcType keys as Request, adds an optional nested error at key
	/// 4, and places body at key 5.
	/// </summary>
	public class Response : ProtoItem {
		public int id;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] header;
		
		public int rpcType;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public RpcError error;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] body;
		
		
		public Response() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					header = _input.ReadBytes();
					break;
				case 3:
					rpcType = _input.ReadInt();
					break;
				case 4:
					error = (RpcError)_input.ReadObject(typeof(RpcError));
					break;
				case 5:
					body = _input.ReadBytes();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			if (this.header != null) {
				_output.Write(2, this.header);
			}
			_output.Write(3, this.rpcType);
			if (error != null) {
				_output.Write(4, this.error, true);
			}
			if (body != null) {
				_output.Write(5, this.body);
			}
		}
	}
	
	public class BatchRequest : ProtoItem {
		public int id;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long timestamp;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] batchHeader;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string clientVersion = string.Empty;
		
		public Request[] requests = new Request[0];
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string authenticationTicket = string.Empty;
		
		
		public BatchRequest() {
		}
		
		/// <summary>
		/// clientVersion is key 2 and timestamp is key 3, the reverse of their declaration order;
		/// the key numbers set the wire layout.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					clientVersion = _input.ReadString();
					break;
				case 3:
					timestamp = _input.ReadLong();
					break;
				case 4:
					batchHeader = _input.ReadBytes();
					break;
				case 5:
					// The whole Request array is replaced by what ReadObjects decodes, and without
					// key 5 the empty array remains.
					requests = (Request[])_input.ReadObjects(typeof(Request));
					break;
				case 6:
					authenticationTicket = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			if (!string.IsNullOrEmpty(clientVersion)) {
				_output.Write(2, this.clientVersion);
			}
			// A timestamp of 0 is omitted and a reader keeps 0, so the two read back the same.
			if (timestamp != 0L) {
				_output.Write(3, this.timestamp);
			}
			if (this.batchHeader != null) {
				_output.Write(4, this.batchHeader);
			}
			if (this.requests != null) {
				_output.Write(5, this.requests);
			}
			if (!string.IsNullOrEmpty(authenticationTicket)) {
				_output.Write(6, this.authenticationTicket);
			}
		}
	}
	
	/// <summary>
	/// serverTime is optional and 0 is not sent. error and responses are separate keys, so a batch
	/// may carry both a batch-level error and per-response results.
	/// </summary>
	public class BatchResponse : ProtoItem {
		public int id;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long serverTime;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public RpcError error;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] batchHeader;
		
		public Response[] responses = new Response[0];
		
		
		public BatchResponse() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadInt();
					break;
				case 2:
					serverTime = _input.ReadLong();
					break;
				case 3:
					error = (RpcError)_input.ReadObject(typeof(RpcError));
					break;
				case 4:
					batchHeader = _input.ReadBytes();
					break;
				case 5:
					responses = (Response[])_input.ReadObjects(typeof(Response));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			if (serverTime != 0L) {
				_output.Write(2, this.serverTime);
			}
			if (error != null) {
				_output.Write(3, this.error, true);
			}
			if (this.batchHeader != null) {
				_output.Write(4, this.batchHeader);
			}
			if (this.responses != null) {
				_output.Write(5, this.responses);
			}
		}
	}
}
