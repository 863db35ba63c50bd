/*
 * Envelope for admin calls: adminType on field 1 names the operation, and fields 2 to 17 each hold
 * one possible nested request object. ReadKey casts the unsigned key-1 value to AdminType and
 * reads each nested object into its own slot. Write always emits adminType, then every nested
 * request that is non-null, in key order. Nothing in this class checks that the filled slot
 * matches adminType or that only one slot is set, so several slots can travel together in one
 * envelope.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.orca.admin {
	public class AdminRequest : ProtoItem {
		/// <summary>
		/// Key 1 is written on every call as its uint value, zero included, so the enum's numeric
		/// values are the numbers on the wire.
		/// </summary>
		public AdminType adminType;
		/// <summary>
		/// Each of the sixteen nested slots starts null and is filled only when its key is read or
		/// a value is assigned. Write leaves a slot out while it is null.
		/// </summary>
		[DefaultValue(null)] public AdminPingReq ping = null;
		[DefaultValue(null)] public AdminSearchReq search = null;
		[DefaultValue(null)] public AdminGetPlayerReq getPlayer = null;
		[DefaultValue(null)] public AdminSetCMSReq setCMS = null;
		[DefaultValue(null)] public AdminCreatePlayerReq createPlayer = null;
		[DefaultValue(null)] public AdminChangeKartLevelReq changeKartLevel = null;
		[DefaultValue(null)] public AdminChangePlayerLevelReq changePlayerLevel = null;
		[DefaultValue(null)] public AdminSendGiftReq sendGift = null;
		[DefaultValue(null)] public AdminChangeDebugLevelReq changeDebug = null;
		[DefaultValue(null)] public AdminAdjustServerTimeReq adjustServerTime = null;
		[DefaultValue(null)] public AdminAdjustInventoryItemReq adjustInventoryItem = null;
		[DefaultValue(null)] public AdminUpdateSessionGoalReq updateSessionGoal = null;
		[DefaultValue(null)] public AdminChangePlayerNameReq changePlayerName = null;
		[DefaultValue(null)] public AdminGetServerTimeReq getServerTime = null;
		[DefaultValue(null)] public AdminUpdateDailyChallengeReq updateDailyChallenge = null;
		[DefaultValue(null)] public AdminUpdateMapNodeReq updateMapNode = null;
		public AdminRequest() : base() { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					// Any uint casts into AdminType without a check, so a number with no named
					// member is kept as it is rather than rejected.
					adminType = (AdminType)_input.ReadUint();
					break;
				}
				case 2: {
					// Repeated keys are not merged: a second key 2 replaces the ping object read
					// first, and the same holds for every other slot.
					ping = (AdminPingReq) _input.ReadObject(typeof(AdminPingReq));
					break;
				}
				case 3: {
					search = (AdminSearchReq) _input.ReadObject(typeof(AdminSearchReq));
					break;
				}
				case 4: {
					getPlayer = (AdminGetPlayerReq) _input.ReadObject(typeof(AdminGetPlayerReq));
					break;
				}
				case 5: {
					setCMS = (AdminSetCMSReq) _input.ReadObject(typeof(AdminSetCMSReq));
					break;
				}
				case 6: {
					createPlayer = (AdminCreatePlayerReq) _input.ReadObject(typeof(AdminCreatePlayerReq));
					break;
				}
				case 7: {
					changeKartLevel = (AdminChangeKartLevelReq) _input.ReadObject(typeof(AdminChangeKartLevelReq));
					break;
				}
				case 8: {
					changePlayerLevel = (AdminChangePlayerLevelReq) _input.ReadObject(typeof(AdminChangePlayerLevelReq));
					break;
				}
				case 9: {
					sendGift = (AdminSendGiftReq) _input.ReadObject(typeof(AdminSendGiftReq));
					break;
				}
				case 10: {
					changeDebug = (AdminChangeDebugLevelReq) _input.ReadObject(typeof(AdminChangeDebugLevelReq));
					break;
				}
				case 11: {
					adjustServerTime = (AdminAdjustServerTimeReq) _input.ReadObject(typeof(AdminAdjustServerTimeReq));
					break;
				}
				case 12: {
					adjustInventoryItem = (AdminAdjustInventoryItemReq) _input.ReadObject(typeof(AdminAdjustInventoryItemReq));
					break;
				}
				case 13: {
					updateSessionGoal = (AdminUpdateSessionGoalReq) _input.ReadObject(typeof(AdminUpdateSessionGoalReq));
					break;
				}
				case 14: {
					changePlayerName = (AdminChangePlayerNameReq) _input.ReadObject(typeof(AdminChangePlayerNameReq));
					break;
				}
				case 15: {
					getServerTime = (AdminGetServerTimeReq) _input.ReadObject(typeof(AdminGetServerTimeReq));
					break;
				}
				case 16: {
					updateDailyChallenge = (AdminUpdateDailyChallengeReq) _input.ReadObject(typeof(AdminUpdateDailyChallengeReq));
					break;
				}
				case 17: {
					updateMapNode = (AdminUpdateMapNodeReq) _input.ReadObject(typeof(AdminUpdateMapNodeReq));
					break;
				}
				// Any key outside 1 to 17 is passed to Skip and does not touch any slot.
				default: {
					_input.Skip();
					break;
				}
			}
		}

		/// <summary>
		/// Write emits key 1 first, then each non-null slot in key order. With only changeKartLevel
		/// set, for example, the output holds keys 1 and 7. Each number here must match its ReadKey
		/// case; otherwise the field is read into the wrong slot or skipped.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			// 1 - adminType
			_output.Write(1, (uint) this.adminType);
			// 2 - ping
			if (this.ping != null) _output.Write(2, this.ping, true);
			// 3 - search
			if (this.search != null) _output.Write(3, this.search, true);
			// 4 - getPlayer
			if (this.getPlayer != null) _output.Write(4, this.getPlayer, true);
			// 5 - setCMS
			if (this.setCMS != null) _output.Write(5, this.setCMS, true);
			// 6 - createPlayer
			if (this.createPlayer != null) _output.Write(6, this.createPlayer, true);
			// 7 - changeKartLevel
			if (this.changeKartLevel != null) _output.Write(7, this.changeKartLevel, true);
			// 8 - changePlayerLevel
			if (this.changePlayerLevel != null) _output.Write(8, this.changePlayerLevel, true);
			// 9 - sendGift
			if (this.sendGift != null) _output.Write(9, this.sendGift, true);
			// 10 - changeDebug
			if (this.changeDebug != null) _output.Write(10, this.changeDebug, true);
			// 11 - adjustServerTime
			if (this.adjustServerTime != null) _output.Write(11, this.adjustServerTime, true);
			// 12 - adjustInventoryItem
			if (this.adjustInventoryItem != null) _output.Write(12, this.adjustInventoryItem, true);
			// 13 - updateSessionGoal
			if (this.updateSessionGoal != null) _output.Write(13, this.updateSessionGoal, true);
			// 14 - changePlayerName
			if (this.changePlayerName != null) _output.Write(14, this.changePlayerName, true);
			// 15 - getServerTime
			if (this.getServerTime != null) _output.Write(15, this.getServerTime, true);
			// 16 - updateDailyChallenge
			if (this.updateDailyChallenge != null) _output.Write(16, this.updateDailyChallenge, true);
			// 17 - updateMapNode
			if (this.updateMapNode != null) _output.Write(17, this.updateMapNode, true);
		}
	}
}
