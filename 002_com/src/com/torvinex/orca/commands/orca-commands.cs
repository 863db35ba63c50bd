/*
 * Defines the game's command messages: batch headers, player and notification requests, and audit
 * records for purchases, rewards, goals, resource conversion and debug profile changes. Each class
 * maps numbered keys to fields in ReadKey, skipping keys it does not know, and writes them back
 * under the same keys in Write. Audit times are millisecond counts from RakshaConstants.Epoch,
 * exposed through DateTime properties. Most audit fields are written every time, zeros and false
 * included; nested objects, arrays and the batch response header's fields are left out when null,
 * empty or zero.
 */
using System;
using System.ComponentModel;
using raksha;
using com.torvinex.orca.commands;

namespace com.torvinex.orca.commands {
	/// <summary>
	/// Distinct from the class of the same name in com.torvinex.cms, which has no fields. This one
	/// carries the client's content versions.
	/// </summary>
	public class BatchRequestHeader : ProtoItem {
		/// <summary>
		/// Key 1 replaces the array wholesale. A null array is omitted on Write, and if the key is
		/// absent the empty array remains.
		/// </summary>
		public com.torvinex.cms.model.CMSMetaInfo[] cmsInfo = new com.torvinex.cms.model.CMSMetaInfo[0];
		
		
		public BatchRequestHeader() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					cmsInfo = (com.torvinex.cms.model.CMSMetaInfo[])_input.ReadObjects(typeof(com.torvinex.cms.model.CMSMetaInfo));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (this.cmsInfo != null) {
				_output.Write(1, this.cmsInfo);
			}
		}
	}
	
	/// <summary>
	/// Has the same keys and rules as com.torvinex.cms.BatchResponseHeader, so a login time of 0
	/// and an empty ticket are both omitted.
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
			if (lastLoginTime != 0uL) {
				_output.Write(1, this.lastLoginTime);
			}
			if (!string.IsNullOrEmpty(authenticationTicket)) {
				_output.Write(2, this.authenticationTicket);
			}
		}
	}
	
	/// <summary>
	/// clide is written on every Write, even when empty.
	/// </summary>
	public class GetPlayerReq : ProtoItem {
		public string clide = string.Empty;
		
		
		public GetPlayerReq() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					clide = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.clide);
		}
	}
	
	/// <summary>
	/// GetNotificationsReq and GetNotificationsResp both have no fields: every key is skipped on
	/// read and nothing is written.
	/// </summary>
	public class GetNotificationsReq : ProtoItem {
		public GetNotificationsReq() {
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
	
	public class GetNotificationsResp : ProtoItem {
		public GetNotificationsResp() {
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
	/// honorRewardId is always written, including when it is 0.
	/// </summary>
	public class ClaimHonorRewardAudit : ProtoItem {
		public uint honorRewardId;
		
		
		public ClaimHonorRewardAudit() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					honorRewardId = _input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.honorRewardId);
		}
	}
	
	public class BuyKartAudit : ProtoItem {
		/// <summary>
		/// Converts startTimeMsecs to and from a DateTime around RakshaConstants.Epoch. Setting a
		/// time 2.5 ms after Epoch stores 2, because the cast to long drops the fraction.
		/// </summary>
		public System.DateTime startTime {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)startTimeMsecs);
			}
			set {
				startTimeMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		public uint kartId;
		
		public int toLevel;
		
		public long startTimeMsecs;
		
		
		public BuyKartAudit() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					kartId = _input.ReadUint();
					break;
				case 2:
					toLevel = _input.ReadInt();
					break;
				case 3:
					startTimeMsecs = _input.ReadLong();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		/// <summary>
		/// All three fields go out every time, so a start time of zero is still on the wire, unlike
		/// the optional times in ABTest.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.kartId);
			_output.Write(2, this.toLevel);
			_output.Write(3, this.startTimeMsecs);
		}
	}
	
	public class BuyShopItemAudit : ProtoItem {
		public System.DateTime startTime {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)startTimeMsecs);
			}
			set {
				startTimeMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		/// <summary>
		/// A second timestamp, backed by timeNowMsecs with the same conversion; both times are
		/// written on every Write.
		/// </summary>
		public System.DateTime timeNow {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)timeNowMsecs);
			}
			set {
				timeNowMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		public uint shopItemId;
		
		public long startTimeMsecs;
		
		public long timeNowMsecs;
		
		public bool throughVideoExtra;
		
		
		public BuyShopItemAudit() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					shopItemId = _input.ReadUint();
					break;
				case 2:
					startTimeMsecs = _input.ReadLong();
					break;
				case 3:
					timeNowMsecs = _input.ReadLong();
					break;
				case 4:
					// Key 4 is read as a bool, and Write sends it even when it is false.
					throughVideoExtra = _input.ReadBool();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.shopItemId);
			_output.Write(2, this.startTimeMsecs);
			_output.Write(3, this.timeNowMsecs);
			_output.Write(4, this.throughVideoExtra);
		}
	}
	
	public class CompleteSessionGoalAudit : ProtoItem {
		public System.DateTime endTime {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)endTimeMsecs);
			}
			set {
				endTimeMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		public long endTimeMsecs;
		
		public bool watchedVideo;
		
		public string sessionGoalId = string.Empty;
		
		
		public CompleteSessionGoalAudit() {
		}
		
		/// <summary>
		/// sessionGoalId is key 1 even though it is declared last, because the wire layout follows
		/// key numbers rather than field order.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					sessionGoalId = _input.ReadString();
					break;
				case 2:
					endTimeMsecs = _input.ReadLong();
					break;
				case 3:
					watchedVideo = _input.ReadBool();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.sessionGoalId);
			_output.Write(2, this.endTimeMsecs);
			_output.Write(3, this.watchedVideo);
		}
	}
	
	/// <summary>
	/// Wraps a whole UserProfileTO as a nested object under key 1. A null value leaves the key out,
	/// and a reader then keeps null.
	/// </summary>
	public class DebugSetPlayerProfileAudit : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.orca.model.UserProfileTO debugPlayer;
		
		
		public DebugSetPlayerProfileAudit() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					debugPlayer = (com.torvinex.orca.model.UserProfileTO)_input.ReadObject(typeof(com.torvinex.orca.model.UserProfileTO));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (debugPlayer != null) {
				_output.Write(1, this.debugPlayer, true);
			}
		}
	}
	
	/// <summary>
	/// Records a resource conversion as two nested Resource objects, each left out when null.
	/// </summary>
	public class ConvertResourceAudit : ProtoItem {
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.orca.config.Resource from;
		
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.orca.config.Resource to;
		
		
		public ConvertResourceAudit() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					from = (com.torvinex.orca.config.Resource)_input.ReadObject(typeof(com.torvinex.orca.config.Resource));
					break;
				case 2:
					to = (com.torvinex.orca.config.Resource)_input.ReadObject(typeof(com.torvinex.orca.config.Resource));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			if (from != null) {
				_output.Write(1, this.from, true);
			}
			if (to != null) {
				_output.Write(2, this.to, true);
			}
		}
	}
}
