/*
 * Describes assets and the bundles that hold them as keyed records. Each type reads its fields
 * from a ProtoInput by key number and writes them back to a ProtoOutput under the same keys. An
 * asset stores only its bundle's id on the wire. The bundle property resolves that id to a
 * UnityAssetBundle through the AssetsConfig database and caches the result.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.assets;

namespace com.torvinex.assets {
	public class UnityAsset : RakshaItem {
		[JsonFx.Json.JsonIgnore()]
		public UnityAssetBundle bundle {
			get {
				// Looks the bundle up by id only when _IsPropertyDirty returns true for the cached
				// object and the current bundle_id. Otherwise it returns the cached value, which
				// may be null.
				if (this._IsPropertyDirty(this._bundle, this.bundle_id)) {
					this._bundle = this.GetDb<AssetsConfig>().GetAssetBundleById(this.bundle_id);
				}
				return this._bundle;
			}
			set {
				// Assigning null sets bundle_id to empty, so Write then leaves key 3 out.
				this.bundle_id = value == null ? string.Empty : value.id;
				this._bundle = value;
			}
		}
		
		private UnityAssetBundle _bundle;
		
		public string id = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string name = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string bundle_id = string.Empty;
		
		
		public UnityAsset() {
		}
		
		public UnityAsset(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadString();
					break;
				case 2:
					name = _input.ReadString();
					break;
				case 3:
					bundle_id = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
			if (!string.IsNullOrEmpty(name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(bundle_id)) {
				_output.Write(3, this.bundle_id);
			}
		}
	}
	
	public class UnityAssetBundle : RakshaItem {
		public string id = string.Empty;
		
		
		public UnityAssetBundle() {
		}
		
		public UnityAssetBundle(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1:
					id = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
			;
		}
		
		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.id);
		}
	}
}
