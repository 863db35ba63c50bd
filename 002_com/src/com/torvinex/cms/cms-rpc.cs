/*
 * Defines the request, response and audit messages for fetching and publishing content and for A/B
 * tests, each as a class that maps numbered keys to fields. ReadKey assigns the field for a known
 * key and passes any other key to Skip, so input that has extra keys still loads. Write emits each
 * field under its key but leaves out empty strings, null arrays and zero numbers where a field is
 * optional, so those fields read back as their initializers. Content metadata and A/B test shapes
 * come from the model namespace.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.cms;

namespace com.torvinex.cms {
	/// <summary>
	/// Asks for one kind of content by cmsType, which is written even when it is empty.
	/// </summary>
	public class GetCMSReq : ProtoItem {
		public string cmsType = string.Empty;
		
		
		public GetCMSReq() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					cmsType = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.cmsType);
		}
	}
	
	public class GetCMSResp : ProtoItem {
		/// <summary>
		/// Raw content bytes that this code does not decode. When payload is null, key 1 is left
		/// out and a reader keeps null.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] payload;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string checksum = string.Empty;
		
		
		public GetCMSResp() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					payload = _input.ReadBytes();
					break;
				case 2:
					checksum = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (this.payload != null) {
				_output.Write(1, this.payload);
			}
			if (!string.IsNullOrEmpty(checksum)) {
				_output.Write(2, this.checksum);
			}
		}
	}
	
	/// <summary>
	/// Sends the content versions the client holds together with a registration time in a long.
	/// </summary>
	public class GetCMSMetaInfoReq : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long playerRegistrationDate;
		
		public com.torvinex.cms.model.CMSMetaInfo[] clientCmsMetaInfos = new com.torvinex.cms.model.CMSMetaInfo[0];
		
		
		public GetCMSMetaInfoReq() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					// Key 1 replaces the whole array with the decoded CMSMetaInfo items, so the
					// empty-array initializer remains only when the key is absent.
					clientCmsMetaInfos = (com.torvinex.cms.model.CMSMetaInfo[])_input.ReadObjects(typeof(com.torvinex.cms.model.CMSMetaInfo));
					break;
				case 2:
					playerRegistrationDate = _input.ReadLong();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (this.clientCmsMetaInfos != null) {
				_output.Write(1, this.clientCmsMetaInfos);
			}
			// A registration time of 0 is not written and a reader then keeps 0, so 0 and an
			// unsent value read back the same.
			if (playerRegistrationDate != 0L) {
				_output.Write(2, this.playerRegistrationDate);
			}
		}
	}
	
	/// <summary>
	/// Returns server content versions and a list of A/B test allocations, each naming a test id
	/// and a variant id; either array is skipped on Write when null.
	/// </summary>
	public class GetCMSMetaInfoResp : ProtoItem {
		public com.torvinex.cms.model.CMSMetaInfo[] serverCmsMetaInfos = new com.torvinex.cms.model.CMSMetaInfo[0];
		
		public com.torvinex.cms.model.ABTestUserAllocation[] abTestUserAllocation = new com.torvinex.cms.model.ABTestUserAllocation[0];
		
		
		public GetCMSMetaInfoResp() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					serverCmsMetaInfos = (com.torvinex.cms.model.CMSMetaInfo[])_input.ReadObjects(typeof(com.torvinex.cms.model.CMSMetaInfo));
					break;
				case 2:
					abTestUserAllocation = (com.torvinex.cms.model.ABTestUserAllocation[])_input.ReadObjects(typeof(com.torvinex.cms.model.ABTestUserAllocation));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (this.serverCmsMetaInfos != null) {
				_output.Write(1, this.serverCmsMetaInfos);
			}
			if (this.abTestUserAllocation != null) {
				_output.Write(2, this.abTestUserAllocation);
			}
		}
	}
	
	/// <summary>
	/// Carries a content blob for a cmsType. The type is key 1 and the content is key 2, whatever
	/// order the fields are declared in.
	/// </summary>
	public class PublishCMS : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] cmsContent;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string cmsType = string.Empty;
		
		
		public PublishCMS() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					cmsType = _input.ReadString();
					break;
				case 2:
					cmsContent = _input.ReadBytes();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(cmsType)) {
				_output.Write(1, this.cmsType);
			}
			if (this.cmsContent != null) {
				_output.Write(2, this.cmsContent);
			}
		}
	}
	
	/// <summary>
	/// Returns the full ABTest list under key 1; a null array is left out rather than written as
	/// empty.
	/// </summary>
	public class GetABTestsResp : ProtoItem {
		public com.torvinex.cms.model.ABTest[] abTests = new com.torvinex.cms.model.ABTest[0];
		
		
		public GetABTestsResp() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					abTests = (com.torvinex.cms.model.ABTest[])_input.ReadObjects(typeof(com.torvinex.cms.model.ABTest));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (this.abTests != null) {
				_output.Write(1, this.abTests);
			}
		}
	}
	
	/// <summary>
	/// Has no fields: ReadKey skips every key and Write emits nothing, so the message is empty on
	/// the wire.
	/// </summary>
	public class GetABTestsReq : ProtoItem {
		public GetABTestsReq() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
		}
	}
	
	/// <summary>
	/// Records a list of test-to-variant allocations under key 1; a null array is omitted.
	/// </summary>
	public class AllocateABTestAudit : ProtoItem {
		public com.torvinex.cms.model.ABTestUserAllocation[] allocation = new com.torvinex.cms.model.ABTestUserAllocation[0];
		
		
		public AllocateABTestAudit() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					allocation = (com.torvinex.cms.model.ABTestUserAllocation[])_input.ReadObjects(typeof(com.torvinex.cms.model.ABTestUserAllocation));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (this.allocation != null) {
				_output.Write(1, this.allocation);
			}
		}
	}
	
	/// <summary>
	/// RequestHeader, ResponseHeader and this file's BatchRequestHeader carry no fields. The
	/// BatchRequestHeader in com.torvinex.orca.commands has a content-version list instead.
	/// </summary>
	public class RequestHeader : ProtoItem {
		public RequestHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
		}
	}
	
	public class ResponseHeader : ProtoItem {
		public ResponseHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
		}
	}
	
	public class BatchRequestHeader : ProtoItem {
		public BatchRequestHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
		}
	}
	
	/// <summary>
	/// Uses the same keys as the BatchResponseHeader in orca.commands: key 1 is the login time and
	/// key 2 is the authentication ticket, and both are optional.
	/// </summary>
	public class BatchResponseHeader : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public ulong lastLoginTime;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string authenticationTicket = string.Empty;
		
		
		public BatchResponseHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					lastLoginTime = _input.ReadUlong();
					break;
				case 2:
					authenticationTicket = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			// A login time of zero is omitted, so a reader sees 0 in both cases.
			if (lastLoginTime != 0uL) {
				_output.Write(1, this.lastLoginTime);
			}
			if (!string.IsNullOrEmpty(authenticationTicket)) {
				_output.Write(2, this.authenticationTicket);
			}
		}
	}
}
