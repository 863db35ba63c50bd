/*
 * Holds a track passive's config record: an id, an icon asset id and the ids of kart passives it
 * works with, read from and written to numbered protocol fields by ReadKey and Write. The icon and
 * the passive list are resolved from the asset and game config databases on demand, and the
 * passive list is cached after its first lookup.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

using com.torvinex.assets;

namespace com.torvinex.orca.config
{
	public class TrackPassiveTemplate : RakshaItem
	{
		public string			    id				= String.Empty;					        // holds the id for the template of the entity
		[DefaultValue("")]	public string			icon_id						= String.Empty;				// holds the id for the icon for this passive
		
		private KartPassiveTemplate[]		_worksWithPassives;
		public string[]			            worksWithPassives_id			= new string[] {};		// Will this passive works with other passives, we should cancel them out
        
		#region ctor
		public TrackPassiveTemplate() {}

		public TrackPassiveTemplate(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		[JsonIgnore]
		public UnityAsset	icon					{get {return GetDb<AssetsConfig>().GetAssetById(this.icon_id);}}

		[JsonIgnore]
		public KartPassiveTemplate[]	worksWithPassives {
			get {
				// The lookup runs only while the cache is null, so the setter is what keeps the
				// ids and the cache in step.
				if(_worksWithPassives == null) {
					_worksWithPassives = GetDb<GameConfig>().GetKartPassiveList(this.worksWithPassives_id);
				}
				return _worksWithPassives;
			}

			set {
				this.worksWithPassives_id	= _GetListIds<KartPassiveTemplate>(value, o => o.id);
				_worksWithPassives			= value;
			}
		}
		#endregion
		#region Item implementation
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					id = _input.ReadString();
				break;

				case 2:
					this.icon_id = _input.ReadString();
				break;

				case 3:
					worksWithPassives_id = _input.ReadStrings();
				break;

				// Unknown keys are skipped, so records with extra fields still load.
				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			_output.Write(1, id);

			if(!String.IsNullOrEmpty(this.icon_id)) {
			_output.Write(2, this.icon_id);
			}

			// Written even when the id array is empty.
			_output.Write(3, worksWithPassives_id);
		}
		#endregion
	}
}
