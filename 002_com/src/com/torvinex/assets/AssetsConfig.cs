/*
 * Versioned database of Unity assets and asset bundles that is read from and written to the proto
 * stream and looked up by id. Each lookup kind keeps a lazily built ArrayByIdCache over its own
 * array. The arrays are public and ReadKey replaces them, so on every lookup the cache is rebuilt
 * when it is missing or IsValidFor rejects it for the current array. The list methods return one
 * entry per requested id, in the same order.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.assets {
	public class AssetsConfig : RakshaDatabase {
		/// <summary>
		/// Built on the first GetAssetById call with a non-null id; GetAssetBundleById keeps
		/// assetBundlesById the same way.
		/// </summary>
		private ArrayByIdCache assetsById = null;
		private ArrayByIdCache assetBundlesById = null;
		[DefaultValue("")] public string version = string.Empty;
		public UnityAsset[] assets = new UnityAsset[0];
		public UnityAssetBundle[] assetBundles = new UnityAssetBundle[0];
		public AssetsConfig() : base() { }

		public UnityAsset GetAssetById(string id) {
			object ret;
			if(id != null) {
	
				if(this.assetsById == null || !this.assetsById.IsValidFor(this.assets)) {
					this.assetsById = new ArrayByIdCache(this.assets, this.assets.Length);
					UnityAsset element;
					for(int i = 0, len = this.assets.Length; i < len; i++) {
						element = this.assets[i];
						// Null elements are left out of the index, and each element is keyed by
						// its element.id as is.
						if(element != null) this.assetsById[element.id] = element;
					}
				}
				this.assetsById.TryGetValue(id, out ret);
			}
			else ret = null;
			// A null id returns null without building the cache; the as cast also turns any result
			// that is not a UnityAsset into null.
			return ret as UnityAsset;
		}

		public UnityAsset[] GetAssetsList(string[] ids) {
			// ids must not be null. For example, ids {"a", null} gives a two-element array whose
			// second slot is null, because GetAssetById returns null for a null id.
			int len = ids.Length;
			UnityAsset[] list = new UnityAsset[len];
			for(--len; len >= 0; len--) list[len] = this.GetAssetById(ids[len]);
			return list;
		}

		public UnityAssetBundle GetAssetBundleById(string id) {
			object ret;
			if(id != null) {
	
				if(this.assetBundlesById == null || !this.assetBundlesById.IsValidFor(this.assetBundles)) {
					this.assetBundlesById = new ArrayByIdCache(this.assetBundles, this.assetBundles.Length);
					UnityAssetBundle element;
					for(int i = 0, len = this.assetBundles.Length; i < len; i++) {
						element = this.assetBundles[i];
						if(element != null) this.assetBundlesById[element.id] = element;
					}
				}
				this.assetBundlesById.TryGetValue(id, out ret);
			}
			else ret = null;
			return ret as UnityAssetBundle;
		}

		public UnityAssetBundle[] GetAssetBundlesList(string[] ids) {
			int len = ids.Length;
			UnityAssetBundle[] list = new UnityAssetBundle[len];
			for(--len; len >= 0; len--) list[len] = this.GetAssetBundleById(ids[len]);
			return list;
		}

		public override string GetVersion() {
			return version;
		}

		public override void SetVersion(string ver) {
			version = ver;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: {
					version = _input.ReadString();
					break;
				}
				case 2: {
					assets = (UnityAsset[])_input.ReadObjects(typeof(UnityAsset));
					break;
				}
				case 3: {
					assetBundles = (UnityAssetBundle[])_input.ReadObjects(typeof(UnityAssetBundle));
					break;
				}
				default: {
					_input.Skip();
					break;
				}
			}
		}

		/// <summary>
		/// version is written only when it is non-empty, and each array only when it is non-null,
		/// so an empty version reads back as the empty-string default.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			// 1 - version
			if (!string.IsNullOrEmpty(this.version)) _output.Write(1, this.version);
			// 2 - assets
			if (this.assets != null) _output.Write(2, this.assets);
			// 3 - assetBundles
			if (this.assetBundles != null) _output.Write(3, this.assetBundles);
		}
	}
}
