/*
 * Pairs a string id with two asset ids. Each time left or right is read, its id is resolved
 * through AssetsConfig.GetAssetById. Nothing is cached, so a changed id takes effect on the next
 * read.
 */
using com.torvinex.assets;
using JsonFx.Json;

namespace com.torvinex.orca.config{
	public class KartLeftRightVFXTemplate : raksha.RakshaItem{
		public string id = string.Empty;// 1
		[System.ComponentModel.DefaultValue ("")]
		public string left_id = string.Empty;// 2
		[System.ComponentModel.DefaultValue ("")]
		public string right_id = string.Empty;// 3
		
		public KartLeftRightVFXTemplate(){}
		public KartLeftRightVFXTemplate (raksha.RakshaRoot root) : base (root){}
		
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.assets.UnityAsset left{
			// This property is read-only. To change the asset it returns, assign left_id.
			get{
				return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(left_id);
			}
		}
		
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.assets.UnityAsset right{
			get{
				return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(right_id);
			}
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input){
			// Keys 1 to 3 fill the three ids, and every other key is skipped.
			switch (_key){
				case 1: id = _input.ReadString(); break;
				case 2: left_id = _input.ReadString(); break;
				case 3: right_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(raksha.ProtoOutput _output){
			_output.Write(1, id);
			// Empty asset ids are not written, and they read back as the initial empty string. Key
			// 1 is always written.
			if(!string.IsNullOrEmpty(left_id)) _output.Write(2, left_id);
			if(!string.IsNullOrEmpty(right_id)) _output.Write(3, right_id);
		}
	}
}// namespace com.torvinex.orca.config
