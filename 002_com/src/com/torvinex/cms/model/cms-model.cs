/*
 * Defines the content metadata and A/B test model messages that the content RPC and command
 * messages embed. An ABTest holds variants, each variant holds diffs, and a user allocation names
 * a test id and a variant id. Times are stored as millisecond counts from RakshaConstants.Epoch,
 * with DateTime properties converting in both directions. Identity fields and enums are written on
 * every Write, while optional strings, zero times and null arrays are left out.
 */
using System;
using System.ComponentModel;
using raksha;
using com.torvinex.cms.model;

namespace com.torvinex.cms.model {
	/// <summary>
	/// Reads and writes keys 1 to 5 and 7. Key 6 falls through to Skip like any unknown key.
	/// </summary>
	public class CMSMetaInfo : ProtoItem {
		public string type = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string version = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string checksum = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string patchUrl = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string contentUrl = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string variant = string.Empty;
		
		
		public CMSMetaInfo() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					type = _input.ReadString();
					break;
				case 2:
					version = _input.ReadString();
					break;
				case 3:
					checksum = _input.ReadString();
					break;
				case 4:
					patchUrl = _input.ReadString();
					break;
				case 5:
					contentUrl = _input.ReadString();
					break;
				case 7:
					variant = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			// type is always written, even when empty; the other strings go out only when
			// non-empty.
			_output.Write(1, this.type);
			if (!string.IsNullOrEmpty(version)) {
				_output.Write(2, this.version);
			}
			if (!string.IsNullOrEmpty(checksum)) {
				_output.Write(3, this.checksum);
			}
			if (!string.IsNullOrEmpty(patchUrl)) {
				_output.Write(4, this.patchUrl);
			}
			if (!string.IsNullOrEmpty(contentUrl)) {
				_output.Write(5, this.contentUrl);
			}
			if (!string.IsNullOrEmpty(variant)) {
				_output.Write(7, this.variant);
			}
		}
	}
	
	public class ABTest : ProtoItem {
		/// <summary>
		/// Converts createdMsecs to a DateTime; for example, a createdMsecs of 1500 gives Epoch
		/// plus 1.5 seconds. The setter stores whole milliseconds, because the cast to long drops
		/// any fraction.
		/// </summary>
		public System.DateTime created {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)createdMsecs);
			}
			set {
				createdMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		/// <summary>
		/// Uses the same millisecond conversion as created, backed by startedMsecs, and a value of
		/// 0 maps to Epoch itself.
		/// </summary>
		public System.DateTime started {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)startedMsecs);
			}
			set {
				startedMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		public System.DateTime archived {
			get {
				return global::raksha.RakshaConstants.Epoch.AddMilliseconds((double)archivedMsecs);
			}
			set {
				archivedMsecs = (long)(value - global::raksha.RakshaConstants.Epoch).TotalMilliseconds;
			}
		}
		
		/// <summary>
		/// Raw wire value behind created. A value of 0 is not written, so it reads back as 0 and
		/// created then returns Epoch.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long createdMsecs;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long startedMsecs;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long archivedMsecs;
		
		public string id = string.Empty;
		
		public string description = string.Empty;
		
		public ABTestState state = ABTestState.ABTestDraft;
		
		public ABTestVariant[] variants = new ABTestVariant[0];
		
		public ABTestTarget targetType = ABTestTarget.ABTestNewUsers;
		
		
		public ABTest() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadString();
					break;
				case 2:
					description = _input.ReadString();
					break;
				case 3:
					// Enum values travel as uint. A number with no named ABTestState member still
					// casts through and keeps its numeric value.
					state = (ABTestState)_input.ReadUint();
					break;
				case 4:
					createdMsecs = _input.ReadLong();
					break;
				case 5:
					startedMsecs = _input.ReadLong();
					break;
				case 6:
					archivedMsecs = _input.ReadLong();
					break;
				case 7:
					variants = (ABTestVariant[])_input.ReadObjects(typeof(ABTestVariant));
					break;
				case 8:
					targetType = (ABTestTarget)_input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			// id, description, state and targetType are written every time, so default values such
			// as ABTestDraft and ABTestNewUsers still appear on the wire.
			_output.Write(1, this.id);
			_output.Write(2, this.description);
			_output.Write(3, (uint)this.state);
			if (createdMsecs != 0L) {
				_output.Write(4, this.createdMsecs);
			}
			if (startedMsecs != 0L) {
				_output.Write(5, this.startedMsecs);
			}
			if (archivedMsecs != 0L) {
				_output.Write(6, this.archivedMsecs);
			}
			if (this.variants != null) {
				_output.Write(7, this.variants);
			}
			_output.Write(8, (uint)this.targetType);
		}
	}
	
	/// <summary>
	/// One override inside a variant: a field path and a string value, both always written, plus a
	/// schemaScope written only when non-empty.
	/// </summary>
	public class ABTestDiff : ProtoItem {
		public string fieldPath = string.Empty;
		
		public string value = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string schemaScope = string.Empty;
		
		
		public ABTestDiff() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					fieldPath = _input.ReadString();
					break;
				case 2:
					value = _input.ReadString();
					break;
				case 3:
					schemaScope = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.fieldPath);
			_output.Write(2, this.value);
			if (!string.IsNullOrEmpty(schemaScope)) {
				_output.Write(3, this.schemaScope);
			}
		}
	}
	
	public class ABTestVariant : ProtoItem {
		public string id = string.Empty;
		
		public string description = string.Empty;
		
		/// <summary>
		/// The default share of 25 applies only when key 3 is missing from input. Write always
		/// sends percent, so an explicit 0 survives a round trip.
		/// </summary>
		public uint percent = ((uint)25);
		
		public ABTestDiff[] diffs = new ABTestDiff[0];
		
		
		public ABTestVariant() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadString();
					break;
				case 2:
					description = _input.ReadString();
					break;
				case 3:
					percent = _input.ReadUint();
					break;
				case 4:
					diffs = (ABTestDiff[])_input.ReadObjects(typeof(ABTestDiff));
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			_output.Write(2, this.description);
			_output.Write(3, this.percent);
			if (this.diffs != null) {
				_output.Write(4, this.diffs);
			}
		}
	}
	
	/// <summary>
	/// Both ids are always written, and empty strings are sent as they are.
	/// </summary>
	public class ABTestUserAllocation : ProtoItem {
		public string abTestId = string.Empty;
		
		public string variantId = string.Empty;
		
		
		public ABTestUserAllocation() {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					abTestId = _input.ReadString();
					break;
				case 2:
					variantId = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.abTestId);
			_output.Write(2, this.variantId);
		}
	}
}
